/*
 * Three-state setting of Auto, On or Off, implicitly numbered zero to two.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode {
		Auto,
		On,
		Off,
	};
}
