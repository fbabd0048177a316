/*
 * Plays a legacy Animation component on demand. If none is assigned in the inspector, it takes the
 * one on the same GameObject.
 */
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
    [SerializeField]
    private Animation targetAnimation;

    /// <summary>
    /// Runs before every play call, so a missing reference is filled in on first use.
    /// </summary>
    private void Initialize()
    {
        if (targetAnimation == null)
        {
            targetAnimation = GetComponent<Animation>();
        }
    }

    public void Play()
    {
        Initialize();
        targetAnimation.Play();
    }

    public void PlayByName(string animationName)
    {
        Initialize();
        targetAnimation.Play(animationName);
    }
}
