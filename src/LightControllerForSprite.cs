/*
 * Does the same alpha fading for a SpriteRenderer: Dark raises a running target alpha up to
 * maxAlpha and Light lowers it to no less than zero, each tweening the sprite color there with
 * DOTween after killing the running tween. A Light fade that ends at zero disables the renderer.
 * Unlike the SVG version, callers must always pass an amount.
 */
using DG.Tweening;
using UnityEngine;

public class LightControllerForSprite : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [Range(0, 0.99f)]
    [SerializeField]
    private float lightAmount = 0.1f;

    [SerializeField]
    private float duration = 0.5f;

    [SerializeField]
    private float maxAlpha = 0.6f;

    /// <summary>
    /// Running total changed by Dark and Light. Example with the defaults: Dark(0) twice gives 0.2,
    /// then Light(0.5) clamps it to 0.
    /// </summary>
    private float targetAlpha = 0;
    private Tweener currentTweener;

    private void OnDestroy()
    {
        TryKillTweener();
    }

    private void TryKillTweener()
    {
        if (currentTweener != null && currentTweener.IsPlaying())
        {
            currentTweener.Kill();
        }
    }

    private void Initialize()
    {
        gameObject.SetActive(true);
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        // Kills any running fade so the next tween starts from the color shown now.
        TryKillTweener(); 
    }

    public void Dark(float amount)
    {
        Initialize();
        spriteRenderer.enabled = true;
        // Zero or a negative amount uses lightAmount instead.
        targetAlpha += amount <= 0 ? lightAmount : amount;
        if (targetAlpha >= maxAlpha)
        {
            targetAlpha = maxAlpha;
        }
        currentTweener = DOTween.ToAlpha(() => GetColor(), d => SetColor(d), targetAlpha, duration);
    }

    public void Light(float amount)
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

    private Color GetColor()
    {
        return spriteRenderer.color;
    }

    private void SetColor(Color c)
    {
        spriteRenderer.color = c;
    }

    private void DisableRenderWhenAlphZero()
    {
        if (targetAlpha <= 0)
        {
            spriteRenderer.enabled = false;
        }
    }
}
