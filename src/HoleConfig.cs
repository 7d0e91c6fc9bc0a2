/// <summary>
/// HolePrefabName is the hole's scene; its lower-cased name matches the hole object's name.
/// </summary>
public class HoleConfig
{
    public int ID;
    public int Par;
    public int EnvironemntId;
    public string HolePrefabName;
}
