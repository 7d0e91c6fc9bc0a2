/// <summary>
/// Runs the overridable parse hook from the constructor, before subclass constructor bodies.
/// </summary>
public class ConfigHandler
{
    public ConfigHandler()
    {
        OnConfigFileProcessed();
    }

    public virtual void OnConfigFileProcessed()
    {
    }
}
