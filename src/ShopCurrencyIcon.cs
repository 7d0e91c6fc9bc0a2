/*
 * Serializable sprite with a masking flag and a size, for a shop currency icon.
 */
using UnityEngine;

[System.Serializable]
public struct ShopCurrencyIcon
{
	[SerializeField]
	public Sprite Sprite;

	[SerializeField]
	public bool UseMask;

	[SerializeField]
	public Vector2 SizeDelta;
}
