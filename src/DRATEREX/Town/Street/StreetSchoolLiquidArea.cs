/*
 * One input side of the mixing table. Holding a non-empty drink over it for 0.4 s tips the drink
 * and pours it: the area takes the drink's colour into its renderer, consumes the drink, and plays
 * a fill animation. Items can hover here but never trigger the area, so nothing is attached. When
 * a fill or a drain (CleanLiquid) animation finishes, the area raises OnAreaStateChanged for the
 * table.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetSchoolLiquidArea : ActionArea
    {
        private const float TRIGGER_FILL_TIME = 0.4f;
        [SerializeField]
        SVGImporter.SVGRenderer render;

        [SerializeField]
        StreetSVGAnimator animator;

        public System.Action OnAreaStateChanged;
        /// <summary>
        /// This is the renderer colour, so it is transparent white after a drain has finished.
        /// </summary>
        public Color LiquidColor
        {
            get { return render.color; }
        }

        /// <summary>
        /// Has animation?
        /// </summary>
        public bool HasLiquid
        {
            // Also true while the animator plays. That covers the drain too, even though hasLiquid
            // is already false then.
            get { return hasLiquid || animator.isPlaying; }
        }

        /// <summary>
        /// Have liquid already?
        /// </summary>
        bool hasLiquid = false;

        #region [item hovering]

        float hoverTime = 0f;
        bool hovering;
        /// <summary>
        /// Each hover call sets the countdown to 0.1 s. Update clears hovering once no hover call
        /// has renewed it.
        /// </summary>
        float resetCountdown = 0f;

        public override bool CanItemTriggerHooverArea(ItemDraggable item)
        {
            return item is ItemDrinkable;
        }

        public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus)
        {
            return false;
        }

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);
            hovering = true;
            resetCountdown = 0.1f;

            // Once the area is filled or animating, hovering neither tips nor pours the drink.
            if (!HasLiquid)
            {
                var drink = item as ItemDrinkable;
                if (drink != null && !drink.IsEmpty)
                {
                    drink.Rotate();
                    // Time builds up over hover calls. At 60 fps it passes 0.4 s after about 25
                    // frames, and the next call pours. hoverTime is not reset when hovering stops,
                    // so partial time carries over to the next hover.
                    if (hoverTime < TRIGGER_FILL_TIME)
                    {
                        hoverTime += Time.deltaTime;
                    }
                    else
                    {
                        FillLiquidArea(drink);
                        hoverTime = 0f;
                    }
                }
            }
        }

        void Update()
        {
            if (hovering)
            {
                if (resetCountdown > 0f)
                {
                    resetCountdown -= Time.deltaTime;
                }
                else
                {
                    hovering = false;
                }
            }
        }

        #endregion

        void FillLiquidArea(ItemDrinkable drink)
        {
            hasLiquid = true;
            SetColor(drink.LiquidColor);
            drink.Consume();

            LocalSceneManager.Instance.SoundPlayer.Play("School_Liquid_Fill");

            animator.progress = 0f;
            animator.direction = true;
            animator.Restart();
            // The listener removes itself in OnFillAnimationFinish, so each fill gets exactly one
            // completion callback.
            animator.OnComplete.AddListener(OnFillAnimationFinish);
        }

        void OnFillAnimationFinish(StreetSVGAnimator animator)
        {
            animator.OnComplete.RemoveListener(OnFillAnimationFinish);
            SendStateChangeEvent();


        }

        void SetColor(Color c)
        {
            if (render.color != c)
            {
                render.color = c;
            }
        }

        public void CleanLiquid()
        {
            hasLiquid = false;

            // The area drains by running the fill animation backwards from its end.
            animator.progress = 1f;
            animator.direction = false;
            animator.Restart();
            animator.OnComplete.AddListener(OnCleanAnimationFinish);
        }

        void OnCleanAnimationFinish(StreetSVGAnimator animator)
        {
            animator.OnComplete.RemoveListener(OnCleanAnimationFinish);
            // Transparent white. LiquidColor reports this after the drain.
            SetColor(new Color(1f, 1f, 1f, 0f));

            SendStateChangeEvent();
        }

        void SendStateChangeEvent()
        {
            if (OnAreaStateChanged != null)
            {
                OnAreaStateChanged();
            }
        }
    }
}
