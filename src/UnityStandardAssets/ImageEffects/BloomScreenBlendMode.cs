/*
 * Two blend modes with explicit values: Screen is zero and Add is one.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}
}
