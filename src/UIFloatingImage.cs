/*
 * Animates one pooled UI image along a single float from the controller's start point to its end
 * point. StartFloating captures randomized parameters from the owning controller. UpdateFloating,
 * which the controller calls every frame, recomputes position, scale, alpha and rotation from the
 * time elapsed since the start. Besides those captured values, nothing carries over between
 * frames, so calling StartFloating again restarts the image cleanly. UpdateFloating returns true
 * once the duration has passed, and the controller then deactivates the image and drops it.
 */
using UnityEngine;

public class UIFloatingImage : MonoBehaviour
{
    [HideInInspector]
    public UIFloatingImageController uiFloatingImageController;
    private RectTransform rectTransform;
    private ImageColor image;

    private float startTime;
    /// <summary>
    /// Signed height of the sideways arc. Its magnitude is drawn between 0 and the controller's
    /// sinCoeff, and its sign picks which side of the path the image bulges toward.
    /// </summary>
    private float sinCoeff;
    private float floatingDuration;
    /// <summary>
    /// Copied once at start. The end point is instead read from the controller on every update, so
    /// moving endPos redirects floats already in flight.
    /// </summary>
    private Vector3 startPos;
    private Vector3 startRotation;
    private Vector3 endRotation;
    private Vector3 noiseVector;

    /// <summary>
    /// Fraction of progress at which the noise offset peaks. Zero or below disables noise entirely.
    /// </summary>
    private float noiseDurationCoeff;

    private UIFloatingImageController.EasingType InterpType;

    /// <summary>
    /// Caches components before any StartFloating call. The prefab therefore needs both a
    /// RectTransform and an ImageColor.
    /// </summary>
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<ImageColor>();
    }

    /// <summary>
    /// Takes the spawn time and duration from the controller, which also sets
    /// uiFloatingImageController right after instantiation and before any call here.
    /// </summary>
    public void StartFloating(float time, float floatingDuration)
    {
        startTime = time;
        this.floatingDuration = floatingDuration;

        sinCoeff = Random.Range(0f, uiFloatingImageController.sinCoeff);
        // Flips the arc to the other side of the path about half the time.
        if (Random.Range(0f, 100.0f) > 50)
        {
            sinCoeff = -sinCoeff;
        }

        startPos = uiFloatingImageController.startPos;
        // Each axis is drawn independently between the controller's min and max. Equal bounds, as
        // in the zero defaults, give a fixed angle.
        startRotation = new Vector3(Random.Range(uiFloatingImageController.startRotationMin.x, uiFloatingImageController.startRotationMax.x),
                                    Random.Range(uiFloatingImageController.startRotationMin.y, uiFloatingImageController.startRotationMax.y),
                                    Random.Range(uiFloatingImageController.startRotationMin.z, uiFloatingImageController.startRotationMax.z));
        endRotation = new Vector3(Random.Range(uiFloatingImageController.endRotationMin.x, uiFloatingImageController.endRotationMax.x),
                                  Random.Range(uiFloatingImageController.endRotationMin.y, uiFloatingImageController.endRotationMax.y),
                                  Random.Range(uiFloatingImageController.endRotationMin.z, uiFloatingImageController.endRotationMax.z));

        noiseVector = new Vector3(Random.Range(uiFloatingImageController.noiseVectorMin.x, uiFloatingImageController.noiseVectorMax.x),
                                  Random.Range(uiFloatingImageController.noiseVectorMin.y, uiFloatingImageController.noiseVectorMax.y),
                                  Random.Range(uiFloatingImageController.noiseVectorMin.z, uiFloatingImageController.noiseVectorMax.z));

        noiseDurationCoeff = uiFloatingImageController.noiseDurationCoeff;

        InterpType = uiFloatingImageController.InterpType;

        // Applies the first frame at once, so the freshly activated image never shows its previous
        // position.
        UpdateFloating();
    }

    public bool UpdateFloating()
    {
        // Linear progress since start. For example, with a start at 10 and a duration of 2, time
        // 11 gives 0.5.
        float interp = (TimeManager.time - startTime) / floatingDuration;
        if (interp >= 1.0f)
        {
            return true;
        }
        // A triangle wave that rises 0 to 1 over the first half and falls back to 0 over the
        // second. For example, interp 0.25 gives 0.5, 0.5 gives 1 and 0.75 gives 0.5. It is
        // computed before easing, so the arc, scale and alpha peaks stay tied to linear time.
        float centered = interp <= 0.5f ? interp * 2.0f : 1.0f - (interp - 0.5f) * 2.0f;
        if (InterpType == UIFloatingImageController.EasingType.EaseInOutCirc)
        {
            // Passes the elapsed time with start 0, change 1 and the duration, replacing the
            // linear progress used for travel, noise, rotation and the scale/alpha half test
            // below.
            interp = DALTETEC.Math.DALTETECEasing.EaseInOutCirc(TimeManager.time - startTime, 0f, 1f, floatingDuration);
        }

        Vector3 delta = uiFloatingImageController.endPos - startPos;
        // The cross product with forward gives the path's perpendicular in the XY plane, scaled by
        // centered and sinCoeff. For a path delta of (100,0,0), the perpendicular is (0,-1,0), so
        // sinCoeff 20 pushes the image 20 units down at mid-flight. A zero delta gives no arc.
        Vector3 calculatedPos = startPos + delta * interp + Vector3.Cross(delta.normalized, Vector3.forward) * centered * sinCoeff;
        Vector3 noise = new Vector3();
        if (noiseDurationCoeff > 0f)
        {
            // Rises linearly to 1 at noiseDurationCoeff and falls to 0 at the end. With a
            // coefficient of 0.25, interp 0.125 gives 0.5 and interp 0.625 gives 1 - 0.375/0.75 =
            // 0.5. The offset is added fresh each frame, not accumulated.
            float noiseInterp = interp <= noiseDurationCoeff ? interp / noiseDurationCoeff : 1.0f - (interp - noiseDurationCoeff) / (1.0f - noiseDurationCoeff);
            noise = noiseInterp * noiseVector;
        }

        rectTransform.position = calculatedPos + noise;

        float calculatedScale;
        // First half blends start to middle scale, second half middle to end. With scales 0.5, 1
        // and 0, interp 0.25 gives 0.75 and interp 0.75 gives 0.5.
        if (interp <= 0.5f)
        {
            calculatedScale = uiFloatingImageController.startScale + (uiFloatingImageController.middleScale - uiFloatingImageController.startScale) * centered;
        }
        else
        {
            calculatedScale = uiFloatingImageController.middleScale + (uiFloatingImageController.endScale - uiFloatingImageController.middleScale) * (1 - centered);
        }
        rectTransform.localScale = Vector2.one * calculatedScale;

        float calculatedAlpha;
        if (interp <= 0.5f)
        {
            calculatedAlpha = uiFloatingImageController.startAlpha + (uiFloatingImageController.middleAlpha - uiFloatingImageController.startAlpha) * centered;
        }
        else
        {
            calculatedAlpha = uiFloatingImageController.middleAlpha + (uiFloatingImageController.endAlpha - uiFloatingImageController.middleAlpha) * (1 - centered);
        }
        // Only alpha changes; the image's current RGB is kept.
        image.ImgColor = new Color(image.ImgColor.r, image.ImgColor.g, image.ImgColor.b, calculatedAlpha);

        // Blends Euler angles component-wise, so the rotation follows the angle values directly
        // rather than the shortest turn.
        rectTransform.rotation = Quaternion.Euler(startRotation + (endRotation - startRotation) * interp);

        // Still in flight, so the controller keeps updating this image.
        return false;
    }
}
