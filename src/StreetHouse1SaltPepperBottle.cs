/*
 * A draggable shaker. When a drag starts, its model tilts to a pouring angle while a particle
 * effect and a sound start. When the drag ends, the model tilts back and both stop. The sound
 * handle returned at drag start is kept in soundID, so the stop call at drag end targets that same
 * sound.
 */
using DG.Tweening;
using UnityEngine;

public class StreetHouse1SaltPepperBottle : ItemDraggable
{
    [SerializeField]
    private EffectController particle;
    [SerializeField]
    private Transform model;

    private int soundID = -1;

    #region Mono LifeCircle
    protected override void OnDestroy()
    {
        base.OnDestroy();
        model.DOKill();
    }
    #endregion

    #region Drag Event Callback
    protected override void HandleOnDragStartSpecificActions()
    {
        base.HandleOnDragStartSpecificActions();
        RotateToPouring();
    }

    protected override void HandleOnDragEndSpecificActions()
    {
        base.HandleOnDragEndSpecificActions();
        RotateToDefault();
    }
    #endregion

    #region Local Method
    private void RotateToPouring()
    {
        // Killing the model's running tweens first means a quick release and re-grab never leaves
        // two rotations running on it at once.
        model.DOKill();
        model.DOLocalRotate(new Vector3(0, 0, 145), 0.3f);
        particle.Play();
        soundID =ItemSoundManager.Instance.PlayCustomItemSound("Pepper",transform, true);
    }

    private void RotateToDefault()
    {
        model.DOKill();
        model.DOLocalRotate(Vector3.zero, 0.3f);
        particle.Stop();
        ItemSoundManager.Instance.StopCustomItemSound(soundID);
    }
    #endregion
}
