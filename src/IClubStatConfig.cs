/*
 * Declares one read-only member: the Unity KeyCode an implementer binds.
 */
using UnityEngine;

public interface IClubStatConfig
{
    KeyCode KeyBinding { get; }
}
