/// <summary>
/// The three stats an equipped club sets on the player's shot handler.
/// </summary>
public enum ClubStatType
{
    Accuracy,
    Power,
    Guideline
}
