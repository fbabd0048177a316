/*
 * A dispenser cup slot. When an unwrapped, empty drinkable is positioned here while interaction is
 * enabled, the slot starts the liquid and bubble effects and fills the cup with its colour and
 * DrinkEffectType, then raises OnCupFilled. An optional extra tap target switches the effects on
 * and off. SetColor and ToggleEnable(true) fill an empty cup that is already sitting in the slot.
 * Removing the cup or disabling the slot stops the effects. The playing flag only tracks whether
 * the effects are running.
 */
using UnityEngine;
using UnityEngine.Rendering;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
	public class StreetSchoolLiquidSlot : ActionAreaAttachSlot
	{
		public System.Action OnCupFilled;

		[SerializeField]
		Color color = default(Color);

		[SerializeField]
		EffectController liquidEffect;
		[SerializeField]
		EffectController bubbleEffect;

		[SerializeField]
		ZenvoRix.DPRaycastReceiver extraTap;

		private bool playing = false;

		public DRATEREX.Town.Core.DrinkSpecialEffectType DrinkEffectType = DRATEREX.Town.Core.DrinkSpecialEffectType.None;

		/// <summary>
		/// When false, no fill happens through any path. ToggleEnable sets it.
		/// </summary>
		bool canInteract = true;

		public StreetSchoolLiquidSlot() {}

		public override void Initialize()
		{
			base.Initialize();

			// The extra tap target is optional. It is hooked up only in play mode.
			if(Application.isPlaying && extraTap != null){
				extraTap.OnTouch += HandleOnTouch;
			}
		}

		void HandleOnTouch (ZenvoRix.DPRaycastHit touch)
		{
			// A tap while running stops the effects. Otherwise the tap starts them and fills any
			// empty cup that is waiting.
			if (playing)
			{
				StopMachine();
			}
			else
			{
				TurnOnMachine();
				TryFillCup();
			}
		}

		protected override void OnActionTriggered(ItemDraggable itemDraggable)
		{
			base.OnActionTriggered(itemDraggable);

			ToggleItemSortingGroup(itemDraggable, false);
		}

		protected override void OnItemPositioned(ItemDraggable itemDraggable)
		{
			base.OnItemPositioned(itemDraggable);
			if (canInteract && IsEmptyCup(itemDraggable))
			{
				TurnOnMachine();
				FillCup(itemDraggable);
			}
		}

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);

            ToggleItemSortingGroup(itemDraggable, true);
            // Taking the cup out always stops the effects.
            StopMachine();
        }
        
		void ToggleItemSortingGroup(ItemDraggable itemDraggable, bool on)
		{
			var itemGroup = itemDraggable.GetComponent<SortingGroup>();
			if (itemGroup != null)
			{
				itemGroup.enabled = on;
			}
		}

		public void SetColor(Color c)
		{
			color = c;
			// A new colour fills an empty cup that is waiting, without starting the effects. A cup
			// that is already full keeps its colour.
			TryFillCup();
		}

		public void ToggleEnable(bool enable)
		{
			canInteract = enable;
			if (enable)
			{
				TryFillCup();
			}
			else
			{
				StopMachine();
			}
		}

		bool IsEmptyCup(ItemDraggable item)
		{
			return !item.IsWrapped() && item is ItemDrinkable && (item as ItemDrinkable).IsEmpty;
		}

		void TurnOnMachine()
		{
			playing = true;
			if (liquidEffect != null)
			{
				liquidEffect.Play(color, 0f);
			}

			if (bubbleEffect != null)
			{
				bubbleEffect.Play();
			}
		}

		void TryFillCup()
		{
			// Only the first possessed object is considered.
			if (canInteract && possessedObjects.Count > 0)
			{
				var itemDraggable = possessedObjects[0] as ItemDraggable;

				if (itemDraggable != null && IsEmptyCup(itemDraggable))
				{
					FillCup(itemDraggable);
				}
			}
		}

		void FillCup(ItemDraggable item)
		{
			LocalSceneManager.Instance.SoundPlayer.Play("School_LiquidMachine");

			var cup = item as ItemDrinkable;
			// The cup is consumed first, then filled and given the current effect type.
			// OnCupFilled fires only after this.
			cup.Consume();
			cup.Fill(color, true);
			cup.EffectType = DrinkEffectType;

			if (OnCupFilled != null)
			{
				OnCupFilled();
			}
		}

		void StopMachine()
		{
			playing = false;
			if (liquidEffect != null)
			{
				liquidEffect.Stop();
			}

			if (bubbleEffect != null)
			{
				bubbleEffect.Stop();
			}
		}
	}
}
