/*
 * Spawns floating images from a fixed pool at randomized intervals and drives them every frame.
 * Start instantiates the pool once under this transform. StartSpawn begins a run, and Update
 * advances each live image and launches a new one whenever the current interval has passed.
 * StopSpawn stops new launches, and isActive drops to false after the live images finish. Pool
 * items are reused round-robin and read the public tuning fields below, both when they start and
 * while they float.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFloatingImageController : MonoBehaviour
{
    public enum EasingType
    {
        LINEAR,
        EaseInOutCirc
    }

    public GameObject prefabGo;
    public int poolSize;
    public Vector3 startPos;
    public Vector3 endPos;
    public float sinCoeff;
    public float floatingDurationMin = 1f;
    public float floatingDurationMax = 1f;
    public float spawnFrequencyMin = 0.5f;
    public float spawnFrequencyMax = 0.5f;
    public Vector3 startRotationMin = Vector3.zero;
    public Vector3 startRotationMax = Vector3.zero;
    public Vector3 endRotationMin = Vector3.zero;
    public Vector3 endRotationMax = Vector3.zero;
    public float startAlpha = 1f;
    public float middleAlpha = 1f;
    public float endAlpha = 1f;
    public float startScale = 1f;
    public float middleScale = 1f;
    public float endScale = 1f;
    public Vector3 noiseVectorMin;
    public Vector3 noiseVectorMax;
    public float noiseDurationCoeff;
    public EasingType InterpType;

    /// <summary>
    /// Set by StopSpawn. It stops new spawns, while live images keep updating until the list
    /// empties.
    /// </summary>
    private bool haveToStop = false;
    /// <summary>
    /// Seconds to wait between spawns, redrawn after every spawn.
    /// </summary>
    private float spawnFrequency;
    private List<UIFloatingImage> floatingList;
    /// <summary>
    /// Starts empty because OnEnable, and therefore ResetAll, runs before Start has built the real
    /// pool.
    /// </summary>
    private UIFloatingImage[] pool = new UIFloatingImage[0];

    private float lastSpawnTimer = -1f;
    /// <summary>
    /// Starts at -1 so the first GetNextPoolItem returns index 0.
    /// </summary>
    private int currentIdx = -1;

    /// <summary>
    /// True from StartSpawn until a stop was requested and every live image has finished.
    /// </summary>
    public bool isActive { get; private set; }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is reset or first
    /// added.
    /// </summary>
    void Reset()
    {
        isActive = false;
        haveToStop = false;
        currentIdx = -1;
    }

    /// <summary>
    /// Round-robin over the pool. With poolSize 3, successive calls return 0, 1, 2, 0 and so on.
    /// </summary>
    UIFloatingImage GetNextPoolItem()
    {
        currentIdx++;
        if (currentIdx >= poolSize)
            currentIdx = 0;
        return pool[currentIdx];
    }

    /// <summary>
    /// Clears the run flags and hides every pooled image.
    /// </summary>
    public void ResetAll()
    {
        Reset();
        if (pool == null)
            return;

        foreach (UIFloatingImage item in pool)
            item.gameObject.SetActive(false);
    }

    /// <summary>
    /// Assumes each pooled prefab carries a UI Image.
    /// </summary>
    public void ResetPoolSprite(Sprite sprite)
    {
        foreach (UIFloatingImage item in pool)
            item.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
    }

    public void StartSpawn()
    {
        // Starting the timer at now means the first spawn waits one full interval.
        isActive = true;
        haveToStop = false;
        lastSpawnTimer = TimeManager.time;
        spawnFrequency = Random.Range(spawnFrequencyMin, spawnFrequencyMax);
        floatingList = new List<UIFloatingImage>();
    }

    public void StopSpawn()
    {
        haveToStop = true;
    }

    void Start()
    {
        // Every instance is parented here, anchored at zero and starts inactive. Each one is moved
        // to first sibling so it renders behind this object's other children.
        pool = new UIFloatingImage[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            GameObject go = GameObject.Instantiate(prefabGo);
            go.GetComponent<RectTransform>().SetParent(transform);
            go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            go.SetActive(false);

            UIFloatingImage comp = go.GetComponent<UIFloatingImage>();
            comp.uiFloatingImageController = this;
            pool[i] = comp;

            comp.GetComponent<RectTransform>().SetAsFirstSibling();
        }

        Reset();
    }

    void OnEnable()
    {
        ResetAll();
    }

    void OnDisable()
    {
        ResetAll();
    }

    void Update()
    {
        if (!isActive)
            return;


        // Walks backwards so RemoveAt does not shift items that have not been visited yet.
        int cnt = floatingList.Count;
        if (cnt > 0)
        {
            for (int i = (cnt - 1); i >= 0; i--)
            {
                if (floatingList[i].UpdateFloating())
                {
                    floatingList[i].gameObject.SetActive(false);
                    floatingList.RemoveAt(i);
                }
            }
        }

        if (!haveToStop)
        {
            float timer = TimeManager.time;
            if ((timer - lastSpawnTimer) > spawnFrequency)
            {
                // Advances by the interval instead of jumping to now, which keeps the cadence.
                // With an interval of 0.5, a last spawn at 10 and the time at 10.6, a spawn
                // happens and the mark becomes 10.5. At most one spawn happens per frame, so a
                // long frame spreads its backlog over the following frames.
                lastSpawnTimer += spawnFrequency;
                spawnFrequency = Random.Range(spawnFrequencyMin, spawnFrequencyMax);

                UIFloatingImage current = GetNextPoolItem();
                current.gameObject.SetActive(true);
                // The image starts from the current time, not the scheduled mark, and floats for a
                // duration drawn between the min and max.
                current.StartFloating(timer, Random.Range(floatingDurationMin, floatingDurationMax));
                floatingList.Add(current);
            }
        }
        else
        {
            // The run ends only after every launched image has reported completion.
            if (floatingList.Count == 0)
            {
                isActive = false;
            }
        }
    }
}
