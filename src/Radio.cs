/*
 * Lets a radio be switched on and off by touch and stores that state in save data. Switching on
 * starts the radio music for the Park scene or the house, plays every child EffectController and
 * loops a squash-and-stretch scale. Switching off brings back the matching background sound, stops
 * the effects and resets the scale.
 */
using ZenvoRix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Save record that copies only the UniqueId from the base data and adds the on flag.
/// </summary>
public class RadioSaveData : SaveData
{
    public bool isOn;

    public RadioSaveData(SaveData baseData)
    {
        this.UniqueId = baseData.UniqueId;
    }
}

public class Radio : SaveableObjectStatic 
{
    [SerializeField]
    private DPRaycastReceiver receiver;

    [SerializeField]
    private Transform model;
    private EffectController[] musicParticles;

    private bool isOn = false;

    #region Implementation of IInitializeable
    /// <inheritdoc />
    public override void Initialize()
    {
        base.Initialize();

        receiver.OnTouch -= HandleOnTouch;
        receiver.OnTouch += HandleOnTouch;

        musicParticles = GetComponentsInChildren<EffectController>();

        model = model == null ? transform : model;
    }
    #endregion

    private void HandleOnTouch(DPRaycastHit touch)
    {
        Toggle();
    }

    private void Toggle()
    {
        isOn = !isOn;

        if (isOn)
        {
            if (LocationTypeHelper.GetCurrentSceneName() == "Park")
            {
                StreetMusicPlayer.Instance.PlayParkRadioSound();
            }
            else
            {
                StreetMusicPlayer.Instance.PlayHouse1RadioSound();
            }

            for (int i = 0; i < musicParticles.Length; i++)
            {
                musicParticles[i].Play(0f);
            }

            PlayOnAnimation();
        }
        else
        {
            if (LocationTypeHelper.GetCurrentSceneName() == "Park")
            {
                StreetMusicPlayer.Instance.PlayOutsideBackgroundSound();
            }
            else
            {
                StreetMusicPlayer.Instance.PlayInHouseBackgroundSound();
            }

            for (int i = 0; i < musicParticles.Length; i++)
            {
                musicParticles[i].Stop();
            }

            StopOnAnimation();
        }
    }

    #region Implementation of SaveableObjectStatic

    /// <inheritdoc />
    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        var isOnData = (data as RadioSaveData).isOn;
        // Restoring goes through Toggle only when the saved flag differs from the current one, so
        // sound, effects and animation follow the loaded state.
        if (isOnData != isOn)
        {
            Toggle();
        }
    }

    /// <inheritdoc />
    public override SaveData GetSaveData()
    {
        var data = new RadioSaveData(base.GetSaveData());
        data.isOn = isOn;

        return data;
    }


    #endregion

    private void PlayOnAnimation()
    {
        StopOnAnimation();
        // Stopping first keeps loops from stacking. The scale then swings to 1.07 by 0.93 and back
        // every 0.25 s, with endless loops.
        model.DOScale(new Vector3(1.07f, 0.93f), 0.25f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void StopOnAnimation()
    {
        // DOKill(false) ends the tween without jumping to its end value, so the scale is reset by
        // hand afterwards.
        model.DOKill(false);
        model.localScale = Vector3.one;
    }

    private void OnDestroy()
    {
        StopOnAnimation();
    }
}
