/*
 * Fades an object out and back in with two effects at once: a brush radius shader value swept
 * across a set of materials around FadeOutCenter, and an alpha value on ObjectToFadeOut's own
 * material. The trigger methods start one radius coroutine per material plus one alpha coroutine,
 * and record them so a later trigger can stop them. Every coroutine writes the single _state
 * field, setting IN or OUT when it starts and OFF when it ends, so the state follows whichever
 * coroutine finished last. FadeOutAndDisable lets its fade run but blocks further triggers until
 * Enable is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public class MaterialFade : MonoBehaviour {

    public Transform FadeOutCenter;
    public float FadeInTime = 0.5f;
    public float FadeOutTime = 0.75f;
    public float MaxRadius;
    public Material[] MaterialsToFadeIn;
    public List<Material> MaterialsToFadeOut;
    public Renderer[] RenderersToFadeOut;
    public string AlphaPropertyName = "_Alpha";
    public string ColorPropertyName = "_Color";
    public string CenterPropertyName = "_BrushPos";
    public string RadiusPropertyName = "_BrushSize";
    public GameObject ObjectToFadeOut;
    private bool _disabled;

    private FadingState _state = FadingState.OFF;
    private enum FadingState {
        IN, OUT, OFF
    }
    private List<IEnumerator> currentCoroutines = new List<IEnumerator>();

    public void Enable() {
        _disabled = false;
    }

    /// <summary>
    /// Adds every material of each listed renderer to MaterialsToFadeOut so the radius sweep and
    /// the radius reset reach them too.
    /// </summary>
    public void Start() {
        foreach (Renderer renderer in RenderersToFadeOut) {
            foreach (Material material in renderer.materials) {
                MaterialsToFadeOut.Add(material);
            }
        }
    }

    public void FadeOutAndDisable() {
        TriggerFadeOut();
        _disabled = true;
    }

    public void TriggerFadeIn() {
        if (_disabled) {
            return;
        }
        // Radius reset and reactivation come first because a finished fade-out leaves the radius
        // at MaxRadius and the object inactive.
        ResetFadeOutMaterials();
        ObjectToFadeOut.SetActive(true);
        switch (_state) {
            // A fade-in already underway is left alone.
            case FadingState.IN:
                return;
            case FadingState.OUT:
                foreach (IEnumerator coroutine in currentCoroutines) {
                    StopCoroutine(coroutine);
                }
                foreach (Material material in MaterialsToFadeIn) {
                    IEnumerator coroutine = FadeIn(material);
                    currentCoroutines.Add(coroutine);
                    StartCoroutine(coroutine);
                }
                FadeObject(FadingState.IN);
                break;
            case FadingState.OFF:
                // The alpha fade can end before the longer radius fade-out, which must not go on.
                foreach (IEnumerator coroutine in currentCoroutines) {
                    StopCoroutine(coroutine);
                }
                foreach (Material material in MaterialsToFadeIn) {
                    IEnumerator coroutine = FadeIn(material);
                    currentCoroutines.Add(coroutine);
                    StartCoroutine(coroutine);
                }
                FadeObject(FadingState.IN);
                break;
        }
    }

    public void ResetFadeOutMaterials() {
        foreach (Material material in MaterialsToFadeOut) {
            material.SetFloat(RadiusPropertyName, 0);
        }
    }

    public void TriggerFadeOut() {
        if (_disabled) {
            return;
        }
        // In the OFF state the sweep starts without stopping earlier coroutines, unlike the IN
        // case.
        switch (_state) {
            case FadingState.OUT:
                return;
            case FadingState.IN:
                foreach (IEnumerator coroutine in currentCoroutines) {
                    StopCoroutine(coroutine);
                }
                foreach (Material material in MaterialsToFadeOut) {
                    IEnumerator coroutine = FadeOut(material);
                    currentCoroutines.Add(coroutine);
                    StartCoroutine(coroutine);
                }
                FadeObject(FadingState.OUT);
                break;
            case FadingState.OFF:
                foreach (Material material in MaterialsToFadeOut) {
                    IEnumerator coroutine = FadeOut(material);
                    currentCoroutines.Add(coroutine);
                    StartCoroutine(coroutine);
                }
                FadeObject(FadingState.OUT);
                break;
        }
    }

    private IEnumerator FadeOut(Material mat) {
        _state = FadingState.OUT;
        // The w component stays 1; with no FadeOutCenter the shader's centre value is left as it
        // was.
        Vector4 center = Vector4.one;
        if (FadeOutCenter != null) {
            center.x = FadeOutCenter.position.x;
            center.y = FadeOutCenter.position.y;
            center.z = FadeOutCenter.position.z;
            mat.SetVector(CenterPropertyName, center);
        }

        float t = 0;
        float radius = 0;

        while (t < 1f) {
            // Example: FadeOutTime 0.75 at 60 fps adds about 0.022 per frame, reaching 1 in about
            // 45 frames; Lerp clamps t, so the last frame writes MaxRadius.
            t += 1f / FadeOutTime * Time.deltaTime;

            radius = Mathf.Lerp(0, MaxRadius, t);
            mat.SetFloat(RadiusPropertyName, radius);

            yield return null;
        }

        _state = FadingState.OFF;
        // Each per-material coroutine deactivates the object when its own sweep ends.
        ObjectToFadeOut.SetActive(false);
    }

    private IEnumerator FadeIn(Material mat) {

        _state = FadingState.IN;
        Vector4 center = Vector4.one;
        if (FadeOutCenter != null) {
            center.x = FadeOutCenter.position.x;
            center.y = FadeOutCenter.position.y;
            center.z = FadeOutCenter.position.z;
            mat.SetVector(CenterPropertyName, center);
        }

        float t = 1f;
        float radius = 0;

        while (t > 0f) {
            // The radius runs from 600 down to 0; with FadeInTime 0.5 at 60 fps t drops about
            // 0.033 a frame, so the first frame writes about 580 and it reaches 0 in about 30
            // frames.
            t -= 1f / FadeInTime * Time.deltaTime;

            radius = Mathf.Lerp(0, 600, t);
            mat.SetFloat(RadiusPropertyName, radius);

            yield return null;
        }

        _state = FadingState.OFF;
    }

    private void FadeObject(FadingState direction) {
        if (direction == FadingState.OFF) {
            return;
        }

        // Reading Renderer.material gives this renderer its own material instance, so the alpha
        // change does not reach other objects sharing the material.
        Material material = ObjectToFadeOut.GetComponent<Renderer>().material;
        IEnumerator coroutine = direction == FadingState.IN ? FadeInAlpha(material) : FadeOutAlpha(material);
        currentCoroutines.Add(coroutine);
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// Alpha is re-read every frame, so the fade continues from wherever an earlier fade left it.
    /// It drops 1 per FadeOutTime seconds and is not clamped, so it can end slightly below 0.
    /// </summary>
    private IEnumerator FadeOutAlpha(Material mat) {
        _state = FadingState.OUT;

        float alpha = mat.GetFloat(AlphaPropertyName);
        while (alpha > 0) {
            alpha = mat.GetFloat(AlphaPropertyName);
            alpha -= 1f / FadeOutTime * Time.deltaTime;
            mat.SetFloat(AlphaPropertyName, alpha);

            yield return null;
        }

        _state = FadingState.OFF;
    }

    /// <summary>
    /// Mirrors FadeOutAlpha upward at 1 per FadeInTime seconds and can end slightly above 1;
    /// starting from 0.4 with FadeInTime 0.5 it takes about 0.3 seconds.
    /// </summary>
    private IEnumerator FadeInAlpha(Material mat) {

        _state = FadingState.IN;

        float alpha = mat.GetFloat(AlphaPropertyName);
        while (alpha < 1) {
            alpha = mat.GetFloat(AlphaPropertyName);
            alpha += 1f / FadeInTime * Time.deltaTime;
            mat.SetFloat(AlphaPropertyName, alpha);

            yield return null;
        }

        _state = FadingState.OFF;
    }
}
