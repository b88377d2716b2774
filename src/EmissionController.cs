using System.Collections;
using UnityEngine;

/// <summary>
/// On a model: its transition effect and its growing when the marker is found.
/// </summary>
public class EmissionController : MonoBehaviour
{
    const float scaleTime = 0.5f;

    public bool isTransitionEmission = false;
    public float timeEffectCounter = 0;

    private Vector3 targetScale;
    private Coroutine scaleFunction;

    void Update()
    {
        if (isTransitionEmission)
        {
            timeEffectCounter += Time.deltaTime;
        }
    }

    public void StartTransitionEmission(bool on)
    {
        isTransitionEmission = on;
    }

    //grows the model from zero to its scale
    public void StartScaleFunction()
    {
        if (scaleFunction == null)
        {
            targetScale = transform.localScale;
        }
        else
        {
            StopCoroutine(scaleFunction);
        }
        scaleFunction = StartCoroutine(ScaleUp());
    }

    IEnumerator ScaleUp()
    {
        for (float time = 0; time < scaleTime; time += Time.deltaTime)
        {
            transform.localScale = targetScale * (time / scaleTime);
            yield return null;
        }
        transform.localScale = targetScale;
        scaleFunction = null;
    }

    public void ResetTimeEffectCounter()
    {
        timeEffectCounter = 0;
    }

    //the marker is lost: the next find plays the effect and the growing again
    public void TimeForEffectRepeat()
    {
        isTransitionEmission = false;
        if (scaleFunction != null)
        {
            StopCoroutine(scaleFunction);
            scaleFunction = null;
            transform.localScale = targetScale;
        }
    }
}
