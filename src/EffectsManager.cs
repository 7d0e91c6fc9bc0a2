using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the particle effects of the match (impacts, trails, hole effects) and clears them when
/// the stage is torn down.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    private const float IMPACT_LIFETIME = 2f;

    public static EffectsManager Instance { get; private set; }

    /// <summary>
    /// Effect prefabs, found by their name (e.g. "Fx_SandImpactBig").
    /// </summary>
    public List<GameObject> EffectPrefabs = new List<GameObject>();

    private readonly List<GameObject> effects = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A lasting effect (e.g. a trail the ball carries); null when there is no such effect.
    /// </summary>
    public GameObject AddEffect(string effectName, Vector3 position)
    {
        return Spawn(EffectPrefabs.Find(x => x != null && x.name == effectName), position, 1f);
    }

    /// <summary>
    /// A one-shot impact, scaled by how hard it hit.
    /// </summary>
    public void AddEffect(string effectName, Vector3 position, float impactLevel)
    {
        GameObject effect = Spawn(EffectPrefabs.Find(x => x != null && x.name == effectName), position, impactLevel);
        if (effect != null)
        {
            StartCoroutine(DestroyDelayed(effect, IMPACT_LIFETIME));
        }
    }

    /// <summary>
    /// A customization effect (e.g. the equipped end-of-hole effect): its prefab and how long it
    /// stays; autoDestroy false keeps it until ClearEffects.
    /// </summary>
    public void AddEffect(object apparence, Vector3 position, float scale, object duration, bool autoDestroy)
    {
        GameObject effect = Spawn(apparence as GameObject, position, scale);
        if (effect != null && autoDestroy)
        {
            StartCoroutine(DestroyDelayed(effect, Convert.ToSingle(duration)));
        }
    }

    public void ClearEffects()
    {
        StopAllCoroutines();
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                Destroy(effects[i]);
            }
        }
        effects.Clear();
    }

    private GameObject Spawn(GameObject prefab, Vector3 position, float scale)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject effect = Instantiate(prefab, position, Quaternion.identity);
        effect.transform.localScale = Vector3.one * scale;
        effects.Add(effect);
        return effect;
    }

    private IEnumerator DestroyDelayed(GameObject effect, float delay)
    {
        yield return new WaitForSeconds(delay);
        effects.Remove(effect);
        if (effect != null)
        {
            Destroy(effect);
        }
    }
}
