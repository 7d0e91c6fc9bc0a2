using UnityEngine;

/// <summary>
/// A coin or gem icon that flies from where it was spawned to its destination (by default the
/// header counter of its currency) and then reports its arrival to the feedback popup.
/// </summary>
public class UICurrency : MonoBehaviour
{
    public enum CurrencyTypes
    {
        COINS,
        Soft,
        Hard,
    }

    public Vector3 destination;

    public UICurrencyAnimationData AnimationData { get; private set; }

    private CurrencyTypes currencyType;
    private UICurrencyFeedback feedback;
    private Vector3 start;
    private float progress;
    private float speed;

    public void Setup(CurrencyTypes type, UICurrencyFeedback owner, Vector3 spawnPos, UICurrencyAnimationData animationData)
    {
        currencyType = type;
        feedback = owner;
        AnimationData = animationData;
        UIHeader header = UIManager.Instance.Get<UIHeader>();
        destination = IsHardCurrency() ? header.GetHardCurrencyPosition() : header.GetSoftCurrencyPosition();
        progress = 0f;
        // SpeedMin to SpeedMax flights per second, e.g. 2 to 4 gives flights of 0.25 to 0.5 s.
        speed = Random.Range(owner.SpeedMin, owner.SpeedMax);
    }

    public bool IsHardCurrency()
    {
        return currencyType == CurrencyTypes.Hard;
    }

    private void OnEnable()
    {
        // The feedback popup places the icon after Setup and before activating it.
        start = transform.position;
    }

    private void Update()
    {
        progress = Mathf.Min(1f, progress + Time.deltaTime * speed);
        transform.position = Vector3.Lerp(start, destination, progress);
        if (progress >= 1f)
        {
            gameObject.SetActive(false);
            feedback.CurrencyArrived(this);
        }
    }
}
