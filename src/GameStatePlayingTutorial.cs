/*
 * Tutorial playing state that uses the base playing behaviour unchanged.
 */
using UnityEngine;

public class GameStatePlayingTutorial : GameStatePlaying
{
}
