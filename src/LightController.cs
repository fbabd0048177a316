/*
 * Fades the alpha of an SVGRenderer's color toward a running target with DOTween. Dark raises the
 * target and Light lowers it, and each first kills the running tween, so the new one starts from
 * the current color. When a Light fade ends with the target at zero, the renderer is turned off.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;

public class LightController : MonoBehaviour
{
    [SerializeField]
    private SVGRenderer svgRenderer;

    [Range(0, 0.99f)]
    [SerializeField]
    private float lightAmount = 0.1f;

    [SerializeField]
    private float duration = 0.5f;

    [SerializeField]
    private float maxAlpha = 0.6f;

    /// <summary>
    /// Accumulates across calls and stays between 0 and maxAlpha. Example with the defaults: three
    /// Dark() calls give 0.3, and the sixth reaches the 0.6 cap.
    /// </summary>
    private float targetAlpha = 0;
    private Tweener currentTweener; 

    private void OnDestroy()
    {
        TryKillTweener(); 
    }

    private void Initialize()
    {
        gameObject.SetActive(true);
        if (svgRenderer == null)
        {
            svgRenderer = GetComponent<SVGRenderer>();
        }
        TryKillTweener(); 
    }
    
    public void Dark(float amount = 0)
    {
        Initialize();
        svgRenderer.enabled = true;
        // An amount of zero or less falls back to lightAmount.
        targetAlpha += amount <= 0 ? lightAmount : amount;
        if (targetAlpha >= maxAlpha)
        {
            targetAlpha = maxAlpha;
        }
        currentTweener = DOTween.ToAlpha(() => GetColor(), d => SetColor(d), targetAlpha, duration);
    }

    public void Light(float amount = 0)
    {
        Initialize();
        targetAlpha -= amount <= 0 ? lightAmount : amount;
        if (targetAlpha < 0)
        {
            targetAlpha = 0;
        }
        currentTweener = DOTween.ToAlpha(() => GetColor(), d => SetColor(d), targetAlpha, duration)
            .OnComplete(DisableRenderWhenAlphZero);
    }

    private void TryKillTweener()
    {
        if(currentTweener != null && currentTweener.IsPlaying())
        {
            currentTweener.Kill();
        }
    }

    private Color GetColor()
    {
        return svgRenderer.color;
    }

    private void SetColor(Color c)
    {
        svgRenderer.color = c;
    }

    private void DisableRenderWhenAlphZero()
    {
        // Only a fade whose target was zero turns the renderer off.
        if(targetAlpha <= 0)
        {
            svgRenderer.enabled = false;
        }
    }
}
