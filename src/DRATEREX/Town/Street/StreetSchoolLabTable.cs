/*
 * Runs a mixing machine fed by two liquid areas. When both areas hold liquid and the centre
 * container is empty, the table colours the pipes, drains both areas, and plays the tube
 * animations. Two seconds later it fills the centre with the mixed colour and a random drink
 * effect. Once the centre liquid animation ends, TryFillCup drains the centre, fills any cup in
 * the slot 0.78 s later, and then cleans up and tries another mix. The canFill flag is the shared
 * lock that stops a second mix while one is in progress. Every completion callback goes through
 * PlayAnimation and OnAnimationComplete, with one pending callback per animator.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetSchoolLabTable : SaveableObjectStatic
    {
        [SerializeField]
        StreetSchoolLiquidArea leftArea;

        [SerializeField]
        StreetSchoolLiquidArea rightArea;

        [SerializeField]
        StreetSchoolLabSlot slot;

        [SerializeField]
        Transform pointer;

        SVGRenderer leftPipe;

        SVGRenderer rightPipe;

        SVGRenderer centerLiquid;

        SVGRenderer centerPipe;

        Color centerColor;

        [SerializeField]
        ItemDrinkableSpecialEffectPlayer mixEffectPlayer;

        /// <summary>
        /// Transparent white. It is used to hide the pipes and the centre liquid.
        /// </summary>
        Color CLEAN_COLOR = new Color(1f, 1f, 1f, 0f);

        [SerializeField]
        StreetSVGAnimator leftLiquidAnimator;

        [SerializeField]
        StreetSVGAnimator rightLiquidAnimator;

        [SerializeField]
        StreetSVGAnimator leftTubeAnimator;

        [SerializeField]
        StreetSVGAnimator rightTubeAnimator;

        [SerializeField]
        StreetSVGAnimator centerLiquidAnimator;

        [SerializeField]
        StreetSVGAnimator centerTubeAnimator;

        /// <summary>
        /// Holds at most one pending completion action for each animator, keyed by the animator
        /// that raises OnComplete.
        /// </summary>
        Dictionary<StreetSVGAnimator, Action> callbackDictionary = new Dictionary<StreetSVGAnimator, Action>();

        /// <summary>
        /// True while the centre is empty. FillCenterContianer clears it and CleanCenterContainer
        /// sets it again, so it blocks a new mix for the whole pour.
        /// </summary>
        private bool canFill = true;
        /// <summary>
        /// 0 = nothing, rest is random
        /// </summary>
        DrinkSpecialEffectType previousDrinkEffect = DrinkSpecialEffectType.None;

        public override void Initialize()
        {
            base.Initialize();
            if (Application.isPlaying)
            {
                // Renderer lookups and event subscriptions happen only in play mode.
                InitializeActionAreaEvents();
            }
        }
        void InitializeActionAreaEvents()
        {
            leftPipe = leftTubeAnimator.GetComponent<SVGRenderer>();
            rightPipe = rightTubeAnimator.GetComponent<SVGRenderer>();
            centerLiquid = centerLiquidAnimator.GetComponent<SVGRenderer>();
            centerPipe = centerTubeAnimator.GetComponent<SVGRenderer>();
            // Starting state: the centre is hidden and both pipes are transparent.
            CleanCenterContainer();
            CleanTube();

            // Both areas use the same handler. Each raises it when its fill or drain animation
            // finishes.
            leftArea.OnAreaStateChanged += OnAreaStateChanged;
            rightArea.OnAreaStateChanged += OnAreaStateChanged;
        }

        void OnAreaStateChanged()
        {
            TryMixLiquid();
        }

        void TryMixLiquid()
        {
            // HasLiquid is also true while an area is still animating. A mix that arrives while
            // the centre is full waits until the retry that follows CleanCenterContainer.
            if (BothSidesHaveLiquid() && IsCenterContainerEmpty())
            {
                StartMixFlow();
            }
        }

        void StartMixFlow()
        {
            UpdateLiquidColor();
            PlayMixAnimation();
        }

        #region [animation]

        /// <summary>
        /// Clean the liquid inside center container
        /// </summary>
        void CleanCenterContainer(bool withAnimation = false)
        {
            // Resets the slot's effect and rewinds the centre tube to progress 0, updating the
            // mesh at once so the tube looks empty before canFill reopens.
            slot.SetDrinkEffect(DrinkSpecialEffectType.None);
            this.centerTubeAnimator.progress = 0f;
            this.centerTubeAnimator.UpdateMesh();
            this.canFill = true;

            if (withAnimation)
            {
                // Plays the centre liquid backwards, and hides it only when the reverse animation
                // ends.
                PlayAnimation(centerLiquidAnimator, true, CleanCenterLiquid);
            }
            else
            {
                CleanCenterLiquid();
            }

        }

        void CleanCenterLiquid()
        {
            this.centerLiquid.color = this.CLEAN_COLOR;
            this.centerLiquid.enabled = false;
            this.centerPipe.color = this.CLEAN_COLOR;
            this.centerPipe.enabled = false;
        }

        bool BothSidesHaveLiquid()
        {
            return leftArea.HasLiquid && rightArea.HasLiquid;
        }

        bool IsCenterContainerEmpty()
        {
            return canFill;
        }

        Color GetCurrentMixedColor()
        {
            // Channels are multiplied one by one, alpha included, then scaled by 1.5 without
            // clamping. For example, grey (0.5,0.5,0.5,1) times grey gives (0.25,0.25,0.25,1), and
            // ×1.5 gives (0.375,0.375,0.375,1.5).
            return leftArea.LiquidColor * rightArea.LiquidColor * 1.5f;
        }

        void UpdateLiquidColor()
        {
            // These colours must be read before PlayMixAnimation drains the areas, because each
            // area's LiquidColor turns transparent once its drain animation ends.
            leftPipe.color = leftArea.LiquidColor;
            rightPipe.color = rightArea.LiquidColor;
            centerColor = GetCurrentMixedColor();
        }

        void PlayMixAnimation()
        {
            LocalSceneManager.Instance.SoundPlayer.Play("School_Liquid_Mix");
            // When each drain animation ends, the area fires OnAreaStateChanged again.
            // TryMixLiquid then finds no liquid, or canFill already false.
            leftArea.CleanLiquid();
            rightArea.CleanLiquid();

            // Only the left tube has a callback. CleanTube clears both pipes once the left
            // animation ends.
            PlayAnimation(leftTubeAnimator, false, CleanTube);
            PlayAnimation(rightTubeAnimator, false);

            // Invoke looks the method up by its name string, so renaming FillCenterContianer stops
            // this call without any compile error.
            Invoke("FillCenterContianer", 2f);
        }

        void CleanTube()
        {
            leftPipe.color = CLEAN_COLOR;
            rightPipe.color = CLEAN_COLOR;
        }

        void FillCenterContianer()
        {
            LocalSceneManager.Instance.SoundPlayer.Play("School_Liquid_In_Mixer");
            // Locks out new mixes until CleanCenterContainer runs after the centre tube animation.
            canFill = false;
            centerLiquid.color = centerColor;
            centerPipe.color = centerColor;
            slot.SetColor(centerColor);
            this.centerLiquid.enabled = true;
            this.centerPipe.enabled = true;
            AddRandomMixEffect();
            PlayAnimation(centerLiquidAnimator, false, TryFillCup);
        }

        void AddRandomMixEffect()
        {
            // The chosen effect is kept as the previous one for the next call. It is also pushed
            // to the slot, so the filled cup gets it.
            previousDrinkEffect = mixEffectPlayer.GetRandomType(previousDrinkEffect);
            mixEffectPlayer.PlayEffect(previousDrinkEffect);
            slot.SetDrinkEffect(previousDrinkEffect);
        }
        void TryFillCup()
        {
            ItemDraggable itemDraggable;

            if (slot.HasEmptyCup(out itemDraggable))
            {
                // If an empty cup is waiting, the slot is deactivated during the pour. DoFillCup
                // turns it back on.
                slot.ToggleArea(ObjectState.InActive);
            }

            // When the centre tube finishes, the container is reset and a mix is tried again. This
            // way, liquid poured into both sides during the pour starts the next round.
            PlayAnimation(centerTubeAnimator, false, () =>
            {
                CleanCenterContainer();
                TryMixLiquid();
            });
            // Runs in reverse to drain the centre liquid, which is then hidden.
            PlayAnimation(centerLiquidAnimator, true, () =>
            {
                this.centerLiquid.color = this.CLEAN_COLOR;
                this.centerLiquid.enabled = false;
            });

            // The cup is filled 0.78 s into the drain. Like the 2 s call, this is called by name.
            Invoke("DoFillCup", 0.78f);
        }

        void DoFillCup()
        {
            // Reactivates the slot even if it was not deactivated. slot.TryFillCup fills only an
            // empty cup, but always leaves a blot.
            slot.ToggleArea(ObjectState.Active);
            slot.TryFillCup();
        }

        /// <summary>
        /// Forward play starts at progress 0 in the forward direction; backward play starts at 1 in
        /// reverse. A callback is registered only if none is pending for this animator, so a second
        /// one is dropped, although the animation still restarts.
        /// </summary>
        void PlayAnimation(StreetSVGAnimator animator, bool backward = false, Action callback = null)
        {
            animator.direction = !backward;
            animator.progress = !backward ? 0f : 1f;

            if (callback != null && !callbackDictionary.ContainsKey(animator))
            {
                animator.OnComplete.AddListener(OnAnimationComplete);
                callbackDictionary.Add(animator, callback);
            }

            animator.Restart();
        }

        void OnAnimationComplete(StreetSVGAnimator animator)
        {
            // The listener is removed on every completion. PlayAnimation adds it again only
            // together with a new callback.
            animator.OnComplete.RemoveListener(OnAnimationComplete);

            if (callbackDictionary.ContainsKey(animator))
            {
                var action = callbackDictionary[animator];
                // The entry is removed before the action runs, so the action can register a new
                // callback on the same animator. TryFillCup does this for centerLiquidAnimator.
                callbackDictionary.Remove(animator);
                action();
            }
        }

        #endregion
    }
}
