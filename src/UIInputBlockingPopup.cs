using UnityEngine;

/// <summary>
/// Shown only to swallow input; it has no behaviour of its own.
/// </summary>
public class UIInputBlockingPopup : UIPopup 
{
	//this area is intentionally left blank
}
