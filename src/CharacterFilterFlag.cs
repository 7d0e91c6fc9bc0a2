/// <summary>
/// Which character part a customization filter looks at.
/// </summary>
public enum CharacterFilterFlag
{
    Ball = 1
}
