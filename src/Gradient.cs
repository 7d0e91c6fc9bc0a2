using UnityEngine;

/// <summary>
/// Colour-gradient effect on a UI graphic (the tier card's info background). It takes the name
/// before UnityEngine.Gradient in the game's files, which are in the global namespace.
/// </summary>
public class Gradient : MonoBehaviour
{
}
