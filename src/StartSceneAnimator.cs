/*
 * Shared base for start-scene actors that move an animal between a start point and a final point
 * using one tracked DOTween tween. Subclasses store each new animation in animatorTween and call
 * TryKillTween first, so a new animation replaces the running one and destroying the object stops
 * it.
 */
using DG.Tweening;
using UnityEngine;

public abstract class StartSceneAnimator : MonoBehaviour, IInitializeable
{
  [SerializeField] protected StartSceneAnimal animal;
  [SerializeField] protected Transform startPoint;
  [SerializeField] protected Transform finalPoint;

  protected Tween animatorTween;

  public StartSceneAnimal Animal
  {
    get => animal;
  }

  /// <summary>
  /// Places the animal at startPoint after the animal has initialized itself.
  /// </summary>
  public virtual void Initialize()
  {
    animal.Initialize();
    animal.transform.position = startPoint.position;
  }

  protected virtual void OnDestroy()
  {
    TryKillTween(animatorTween);
  }

  /// <summary>
  /// Skip-ahead stops any running tween and then snaps the animal to finalPoint; subclasses add the
  /// matching end pose.
  /// </summary>
  public virtual void ShowFinalAnimationImmediately()
  {
    TryKillTween(animatorTween);
    animal.transform.position = finalPoint.position;
  }

  public virtual void HideAnimal()
  {
    animal.gameObject.SetActive(false);
  }

  public virtual void ShowAnimal()
  {
    animal.gameObject.SetActive(true);
  }

  protected void TryKillTween(Tween tween)
  {
    if (tween != null)
    {
      tween.Kill();
    }
  }
}
