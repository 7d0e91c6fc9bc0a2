using System.Collections.Generic;

/// <summary>
/// The shop button's promotions badge: the number of active promotions and how loud the badge
/// is. Once the player has been in the shop the badge shrinks to a mini badge.
/// </summary>
public class GolfPromoBadgeManager : Manager<GolfPromoBadgeManager>
{
    public static new GolfPromoBadgeManager Instance
    {
        get { return Get(); }
    }

    public enum State
    {
        Inactive,
        FullBadge,
        NoBadge,
        MiniBadge
    }

    private List<IPromoBadgeListener> listeners = new List<IPromoBadgeListener>();
    private bool shopVisited;

    public State state { get; private set; }
    public int NumActivePromotions { get; private set; }

    public bool enteredInShop
    {
        get { return shopVisited; }
        set
        {
            shopVisited = value;
            Refresh();
        }
    }

    public void RegisterBadge(IPromoBadgeListener listener)
    {
        if (!listeners.Contains(listener))
            listeners.Add(listener);
    }

    public void UnregisterBadge(IPromoBadgeListener listener)
    {
        listeners.Remove(listener);
    }

    public void Refresh()
    {
        NumActivePromotions = GolfPromotions.Instance.GetAllCommonPromos().Count + (GolfPom.Instance.ExistsActivePromo ? 1 : 0);
        if (NumActivePromotions <= 0)
            state = State.Inactive;
        else
            state = shopVisited ? State.MiniBadge : State.FullBadge;

        listeners.ForEach(o => o.OnRefreshBadgeState());
    }
}
