using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerIndicator : MonoBehaviour
{
    public Transform Indicator;

    public Animation Anim;
    public Transform Ball;
    public Text TfLabel;

    /// <summary>
    /// Coroutine that must be run with StartCoroutine. It places the indicator at the ball, plays
    /// the "you" animation once, then hides the animation and its own GameObject. The caller must
    /// reactivate that GameObject before the next use.
    /// </summary>
    public IEnumerator WaitForAnimation()
    {
        transform.position = Ball.position;
        Anim.transform.position = Ball.position;

        TfLabel.text = LocalizationManager.Instance.GetLocaleString("gameplay_you");

        Anim.gameObject.SetActive(true);

        Anim.Rewind();
        Anim.Play();

        // Waits the length of the animation's default clip.
        yield return new WaitForSeconds(Anim[Anim.clip.name].length);

        Anim.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
