using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tint of the image on the same object.
/// </summary>
public class ImageColor : MonoBehaviour
{
    public Color ImgColor
    {
        get { return GetComponent<Image>().color; }
        set { GetComponent<Image>().color = value; }
    }
}
