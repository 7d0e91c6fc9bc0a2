/*
 * A simple drop-down list. AddItem instantiates item rows under the content object, stacks each
 * one an item height lower and grows the background to match. Clicking the drop-down toggles the
 * content, fits the row widths and marks the selected row. Clicking an open row stores its index,
 * shows its text on the label and raises onActualItemIdxChanged. Each public entry point calls
 * Initialize lazily, which rebuilds the item list from child rows that already exist and are named
 * by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDropDown : MonoBehaviour
{
	public GameObject content;
	public RectTransform bg;

	public Text tfLabel;
	public GameObject itemPrefab;

	public DALTETEC.Core.Signal onActualItemIdxChanged = DALTETEC.Core.Signal.Create<int>();
	public DALTETEC.Core.Signal onDropDownOpened = DALTETEC.Core.Signal.Create<bool>();

	public bool autoFitContentSize = true;

	private bool initialized = false;
	/// <summary>
	/// Below zero means not measured yet. AddItem sets it from the first created row's height.
	/// </summary>
	private float itemHeight = -1.0f;

	private bool isOpen = false;
	private int value = 0; // Index of the actual selected item
	private List<UIDropDownItem> dropItemList = null;

	// ---------------------------------------------------------------------------

	public void AddItem(string text, string valueStr = "")
	{
		// Initialize runs lazily, so items can be added before Awake runs.
		if(!initialized)
			Initialize();

		int idx = dropItemList.Count;
		GameObject goItem = (GameObject)Instantiate(itemPrefab);
		// Initialize finds existing rows only by this exact name pattern.
		goItem.name = "dropDownItem" + idx;
		goItem.transform.SetParent(content.transform, false);
		if(itemHeight < 0)
			itemHeight = goItem.GetComponent<RectTransform>().sizeDelta.y;
		// Row i sits at y = -itemHeight * (i + 1). With a height of 40, row 0 is at -40 and row 2
		// is at -120.
		goItem.transform.localPosition = new Vector3(0, -itemHeight * (idx + 1), 0);
		goItem.transform.localScale = Vector3.one;

		if(bg != null)
			bg.sizeDelta = new Vector2(bg.sizeDelta.x, itemHeight * (idx+1));

		UIDropDownItem item = goItem.GetComponent<UIDropDownItem>();
		item.dropdown = this;
		item.idx = idx;
		item.Setup(text, valueStr);
		item.SetSelected(false);

		dropItemList.Add(item);
	}

	// ---------------------------------------------------------------------------

	public void ClearItems()
	{
		if(!initialized)
			Initialize();

		// Clearing the rows leaves the stored value, the measured item height and the background
		// size as they were.
		for(int i = dropItemList.Count - 1; i >= 0; i--)
		{
			dropItemList[i].transform.DestroyChildrenRecursive();
			Destroy(dropItemList[i].gameObject);
		}
		dropItemList.Clear();
	}

	// ---------------------------------------------------------------------------

	public UIDropDownItem GetItem(int idx)
	{
		if(!initialized)
			Initialize();

		if(idx < 0 || idx >= dropItemList.Count)
			return null;
		else
			return dropItemList[idx];
	}

	// ---------------------------------------------------------------------------

	public int GetItemIdxByText(string text)
	{
		if(!initialized)
			Initialize();

		for(int i = 0, imax = dropItemList.Count; i < imax; ++i)
		{
			if(dropItemList[i].GetText().Equals(text))
				return i;
		}
		return -1;
	}

	// ---------------------------------------------------------------------------

	public int GetValue()
	{
		if(!initialized)
			Initialize();

		return value;
	}

	// ---------------------------------------------------------------------------

	public void SetValue(int idx)
	{
		if(!initialized)
			Initialize();

		// An index out of range is still stored as the value, but the label becomes empty.
		string tfValue = string.Empty;

		UIDropDownItem item = GetItem(idx);
		if(item != null)
			tfValue = item.GetText();

		this.value = idx;
		this.tfLabel.text = tfValue;
	}

	// ---------------------------------------------------------------------------

	public void Signal_OnItemClick(int idx)
	{
		// Clicks on rows are ignored while the list is closed.
		if(!isOpen)
			return;

		SetValue(idx);
		onActualItemIdxChanged.Invoke(value);
	}

	// ---------------------------------------------------------------------------

	public bool IsOpen()
	{
		return isOpen;
	}

	// ---------------------------------------------------------------------------
	public void Close()
	{
		if (!isOpen)
			return;

		// Closing goes through the toggle, so onDropDownOpened fires with false.
		Signal_OnDropDownClick();
	}
	// ---------------------------------------------------------------------------

	public void Signal_OnDropDownClick()
	{
		if(!initialized)
			Initialize();		

		isOpen = !isOpen;
		content.SetActive(isOpen);

		if(isOpen)
		{
			if(autoFitContentSize)
				FitContentSize();
			// The selected mark is refreshed only when the list opens.
			UpdateSelected();
		}

		if(onDropDownOpened != null)
			onDropDownOpened.Invoke(isOpen);
	}

	// ---------------------------------------------------------------------------

	private void Initialize()
	{
		dropItemList = new List<UIDropDownItem>();
		int count = 0;

		int childrenCount = content.transform.childCount;
		for(int i = 0; i < childrenCount; i++)
		{
			// The search asks for the next name in order, so a gap ends discovery. For example,
			// with children dropDownItem0 and dropDownItem2, only the first row is found.
			Transform child = content.transform.Find("dropDownItem" + count); 
			if(child != null)
			{
				dropItemList.Add(child.GetComponent<UIDropDownItem>());
				count ++;
			}
		}

		initialized = true;
	}

	// ---------------------------------------------------------------------------

	private void UpdateSelected()
	{
		for(int i = 0, imax = dropItemList.Count; i < imax; ++i)
		{
			UIDropDownItem item = dropItemList[i];
			item.SetSelected((i == value));
		}
	}

	// ---------------------------------------------------------------------------

	private void FitContentSize()
	{
		if(bg != null)
			bg.sizeDelta = new Vector2((transform as RectTransform).rect.width, bg.sizeDelta.y);

		for(int i = 0; i < dropItemList.Count; ++i)
		{
			// Define width for the item
			RectTransform itemRT = dropItemList[i].transform as RectTransform;
			itemRT.sizeDelta = new Vector2((transform as RectTransform).rect.width, itemRT.sizeDelta.y);
		}
	}

	// ---------------------------------------------------------------------------

	void Awake()
	{
		if(!initialized)
			Initialize();
	}

	// ---------------------------------------------------------------------------

	void OnEnable()
	{
		// Enabling always starts closed, without raising onDropDownOpened.
		isOpen = false;
		content.SetActive(isOpen);
	}

	// ---------------------------------------------------------------------------
}
