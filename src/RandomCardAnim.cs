/*
 * Loops an endless cross-fade between two groups of sprite renderers, tinting them from
 * premiumColor and vipColor with ease-out cubic alpha curves. Update starts the coroutine whenever
 * the animating flag is clear, and the coroutine sets that flag straight away, so only one loop
 * runs at a time. StopAnimating clears the flag, so the next Update restarts the loop from the
 * beginning.
 */
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Math;
using UnityEngine;

public class RandomCardAnim : MonoBehaviour
{
  [SerializeField]
  private float waitBeforeChangeColor = 0.1f;
  [SerializeField]
  private float timeForFade = 1.35f;
  [SerializeField]
  private Color premiumColor = Color.white;
  [SerializeField]
  private Color vipColor = Color.white;
  [SerializeField]
  private List<SpriteRenderer> premiumObjects;
  [SerializeField]
  private List<SpriteRenderer> vipObjects;
  [SerializeField]
  private ParticleSystem particles;
  private bool animating;

  private void Start()
  {
  }

  public void StopAnimating()
  {
    this.StopAllCoroutines();
    this.animating = false;
  }

  // Turning the object off stops the loop's coroutine, so the loop is marked stopped and
  // Update starts it again once the object is back on.
  private void OnDisable()
  {
    this.StopAnimating();
  }

  private void Update()
  {
    if (this.animating)
      return;
    this.StartCoroutine(this.AnimateRandomCardParticlesWithTwoGlows());
  }

  /// <summary>
  /// Each cycle fades one group out and the other in over timeForFade, snaps to the end values,
  /// pauses for waitBeforeChangeColor, then runs the reverse fade. Colors are reread at the top of
  /// every cycle, so inspector changes show on the next cycle.
  /// </summary>
  private IEnumerator AnimateRandomCardParticlesWithTwoGlows()
  {
    this.animating = true;
    Color c1 = this.premiumColor;
    Color c2 = this.vipColor;
    float alphaTransitionValue = 0.0f;
    float startAlpha1 = c1.a;
    float startAlpha2 = c2.a;
    this.SetTwoEffectColor(new Color(c2.r, c2.g, c2.b, alphaTransitionValue), c1);
    while (true)
    {
      Color startColor1 = this.premiumColor;
      Color startColor2 = this.vipColor;
      alphaTransitionValue = 0.0f;
      startAlpha1 = startColor1.a;
      startAlpha2 = startColor2.a;
      float t = 0.0f;
      int animStarted = 0;
      while ((double) t <= (double) this.timeForFade)
      {
        // Ease-out cubic moves fast at first: halfway through, at t = 0.675 of 1.35 s, 1 - 0.5³ =
        // 87.5% of the alpha change is already done.
        float alpha1 = DALTETECEasing.EaseOutCubic(t, startAlpha1, -startAlpha1 + alphaTransitionValue, this.timeForFade);
        Color newColor1 = new Color(startColor1.r, startColor1.g, startColor1.b, alpha1);
        float alpha2 = DALTETECEasing.EaseOutCubic(t, alphaTransitionValue, startAlpha2 - alphaTransitionValue, this.timeForFade);
        Color newColor2 = new Color(startColor2.r, startColor2.g, startColor2.b, alpha2);
        this.SetTwoEffectColor(newColor2, newColor1);
        // Checked once per fade, at 35% of its length (about 0.47 s with 1.35 s); the coroutine
        // ends here if the object is inactive in the hierarchy.
        if ((double) t / (double) this.timeForFade >= 0.349999994039536 && animStarted == 0)
        {
          if (!this.gameObject.activeInHierarchy)
            yield break;
          animStarted = 1;
        }
        t += Time.deltaTime;
        yield return (object) null;
      }
      // The loop exits once t passes timeForFade, so the last eased frame falls short of the
      // target; this sets the exact end alphas.
      this.SetTwoEffectColor(startColor2, new Color(startColor1.r, startColor1.g, startColor1.b, alphaTransitionValue));
      t = 0.0f;
      while ((double) t <= (double) this.waitBeforeChangeColor)
      {
        t += Time.deltaTime;
        yield return (object) null;
      }
      animStarted = 0;
      t = 0.0f;
      while ((double) t <= (double) this.timeForFade)
      {
        float alpha1 = DALTETECEasing.EaseOutCubic(t, alphaTransitionValue, startAlpha1 - alphaTransitionValue, this.timeForFade);
        Color newColor1 = new Color(startColor1.r, startColor1.g, startColor1.b, alpha1);
        float alpha2 = DALTETECEasing.EaseOutCubic(t, startAlpha2, -startAlpha2 + alphaTransitionValue, this.timeForFade);
        Color newColor2 = new Color(startColor2.r, startColor2.g, startColor2.b, alpha2);
        this.SetTwoEffectColor(newColor2, newColor1);
        if ((double) t / (double) this.timeForFade >= 0.349999994039536 && animStarted == 0)
        {
          if (!this.gameObject.activeInHierarchy)
            yield break;
          animStarted = 1;
        }
        t += Time.deltaTime;
        yield return (object) null;
      }
      this.SetTwoEffectColor(new Color(startColor2.r, startColor2.g, startColor2.b, alphaTransitionValue), startColor1);
      t = 0.0f;
      while ((double) t <= (double) this.waitBeforeChangeColor)
      {
        t += Time.deltaTime;
        yield return (object) null;
      }
    }
  }

  /// <summary>
  /// The first color goes to premiumObjects and the second to vipObjects. The coroutine passes the
  /// vipColor-based value first, so premiumObjects take the vip hue and vipObjects the premium hue.
  /// </summary>
  private void SetTwoEffectColor(Color c1, Color c2)
  {
    this.SetEffectColor(c1);
    this.ChangeSecondCardGlowColor(c2);
  }

  private void ChangeCardGlowColor(Color c)
  {
    for (int index = 0; index < this.premiumObjects.Count; ++index)
      this.premiumObjects[index].color = c;
  }

  private void ChangeSecondCardGlowColor(Color c)
  {
    for (int index = 0; index < this.vipObjects.Count; ++index)
      this.vipObjects[index].color = c;
  }

  private void SetEffectColor(Color c)
  {
    this.ChangeCardGlowColor(c);
  }
}
