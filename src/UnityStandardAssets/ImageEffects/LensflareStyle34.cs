/*
 * Flare styles with fixed values, where Combined, value two, follows Ghosting and Anamorphic.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum LensflareStyle34
	{
		Ghosting = 0,
		Anamorphic = 1,
		Combined = 2,
	}
}
