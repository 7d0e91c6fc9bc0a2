/*
 * Makes the listed mesh renderers see-through while a target is covered, and restores them when it
 * is back in view. A flag makes repeated calls of the same kind do nothing until the other call
 * comes. Depending on the inspector switches, it swaps in copies of the transparent materials,
 * fades a colour's alpha over frames, or does both, and restores the original copies taken at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraCoverObject : MonoBehaviour {
	public bool changeMaterial = false;
	public List<MeshRenderer> Renderers;
	public List<Material> TransparentMaterial;
	/// <summary>
	/// Copies of each renderer's starting material, indexed like Renderers and used when restoring.
	/// </summary>
	Material[] originalMaterials;

	public bool LerpTransparentLikeDiablo;
	public string LerpFieldName = "_color";
	[HideInInspector]
	public bool IsCovering;

	public float MaxAlpha = 1;
	public float MinAlpha = 0;
	public float FadeSpeed = 1;
	/// <summary>
	/// Holds one fade per renderer; the running fade is stopped before a new one starts, so two
	/// fades never write the same material.
	/// </summary>
	Coroutine[] fadeTransparencyCoroutine;

	// Use this for initialization
	void Start () {
		originalMaterials = new Material[Renderers.Count];
		fadeTransparencyCoroutine = new Coroutine[Renderers.Count];
		for (int i = 0; i < Renderers.Count; i++) {
			originalMaterials[i] = Instantiate( Renderers[i].material );
		}
	}

	bool hasCoverredSet = false;
	public void OnTargetBeeinCovered() {
		if (!hasCoverredSet) {
			Debug.Log("OnTargetBeeinCovered" );
			if (changeMaterial) {
				for (int i = 0; i < Renderers.Count; i++) {
					// TransparentMaterial needs at least as many entries as Renderers; each
					// renderer gets its own copy.
					Renderers[i].material = Instantiate( TransparentMaterial[i] );
					Debug.Log("SET MATERIAL _>> " + Renderers[i].material.name );
				}
			}
			if (LerpTransparentLikeDiablo) {
				for (int i = 0; i < Renderers.Count; i++) {
					if (fadeTransparencyCoroutine[i] != null) {
						StopCoroutine(fadeTransparencyCoroutine[i]);
					}
					fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyZero(Renderers[i]));
				}
			}

			hasCoverredSet = true;
		}
	}

	public void OnTargetBeeinView() {
		if (hasCoverredSet) {
			// When fading is on, the swap back waits until LerpTransparencyOne ends, so it happens
			// here only without fading.
			if (changeMaterial && !LerpTransparentLikeDiablo) {
				for (int i = 0; i < Renderers.Count; i++) {
					Destroy( Renderers[i].material );
					Renderers[i].material = originalMaterials[i];
				}
			}
			if (LerpTransparentLikeDiablo) {
				for (int i = 0; i < Renderers.Count; i++) {
					if (fadeTransparencyCoroutine[i] != null) {
						StopCoroutine(fadeTransparencyCoroutine[i]);
					}
					fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyOne(Renderers[i], i));
				}
			}

			hasCoverredSet = false;
		}
	}

	IEnumerator LerpTransparencyZero(MeshRenderer Rend) {
		// Each renderer's colour is captured here; its RGB stays on the material for the fade-in.
		Color originalFadeColor = Rend.material.GetColor(LerpFieldName);
		float alpha = originalFadeColor.a;
		while (alpha > MinAlpha) {
			Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
			// With FadeSpeed 1, alpha drops 0.05 each frame, so a fade from 1 to 0 takes about 20
			// frames; the SetColor after the loop sets it exactly to MinAlpha.
			alpha -= (.05f * FadeSpeed);
			yield return new WaitForEndOfFrame();
		}

		Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MinAlpha));
	}

	IEnumerator LerpTransparencyOne(MeshRenderer Rend, int index = 0) {
		Color originalFadeColor = Rend.material.GetColor(LerpFieldName);
		float alpha = originalFadeColor.a;
		while (alpha < MaxAlpha) {
			Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
			alpha += (.05f * FadeSpeed);
			yield return new WaitForEndOfFrame();
		}

		Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MaxAlpha));

		// The original material is restored only after the transparent copy is fully opaque.
		if (changeMaterial) {
			Destroy(Rend.material);
			Rend.material = originalMaterials[index];
		}
	}

}
