/*
 * One row of a UIDropDown. It holds its index, shows its text and a selection check mark, and
 * passes clicks to the owning drop-down, which sets dropdown and idx when it creates the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDropDownItem : MonoBehaviour
{
	public UIDropDown dropdown; // Dropdown owner
	public int idx; // Idx of this item
	public Text tfLabel;
	public GameObject checkGo;

	/// <summary>
	/// Stored by Setup and returned by GetValueStr. The drop-down itself reads only the label text.
	/// </summary>
	private string valueStr; // An alternative value for this item in case of needed

	// ---------------------------------------------------------------------------

	public void Setup(string str, string valueStr = "")
	{	
		tfLabel.text = str;
		this.valueStr = valueStr;
	}

	// ---------------------------------------------------------------------------

	public void SetSelected(bool value)
	{	
		if(checkGo != null)
			checkGo.SetActive(value);
	}

	// ---------------------------------------------------------------------------

	public void Signal_OnItemClick()
	{
		// The drop-down ignores the click unless it is open.
		dropdown.Signal_OnItemClick(idx);
	}

	// ---------------------------------------------------------------------------

	public string GetText()
	{
		return tfLabel.text;
	}

	// ---------------------------------------------------------------------------

	public string GetValueStr()
	{
		return valueStr;
	}

	// ---------------------------------------------------------------------------
}
