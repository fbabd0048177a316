/*
 * A cup slot on the lab table. The table pushes a colour and a drink effect into it, and
 * TryFillCup fills the held cup with them. While an item is attached, its SortingGroup is switched
 * off; it is switched back on when the action is interrupted. TryFillCup fills the first held item
 * only if it is an unwrapped, empty drinkable, and it creates a blot every time.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace DRATEREX.Town.Street
{
	public class StreetSchoolLabSlot : ActionAreaAttachSlot
	{
		public StreetSchoolLabSlot() { }

		Color color;

		DRATEREX.Town.Core.DrinkSpecialEffectType drinkEffect;

		public override void Initialize()
		{
			base.Initialize();

			sortAbsoluteInside = true;
		}

		public void SetColor(Color c)
		{
			color = c;
		}

		public void SetDrinkEffect(DRATEREX.Town.Core.DrinkSpecialEffectType type)
		{
			drinkEffect = type;
		}

		protected override void OnActionTriggered(ItemDraggable itemDraggable)
		{
			base.OnActionTriggered(itemDraggable);

			ToggleItemSortingGroup(itemDraggable, false);
		}

		protected override void OnActionInterrupted(ItemDraggable itemDraggable)
		{
			base.OnActionInterrupted(itemDraggable);

			ToggleItemSortingGroup(itemDraggable, true);
		}

		void ToggleItemSortingGroup(ItemDraggable itemDraggable, bool on)
		{
			var itemGroup = itemDraggable.GetComponent<SortingGroup>();
			if (itemGroup != null)
			{
				itemGroup.enabled = on;
			}
		}

		bool IsEmptyCup(ItemDraggable item)
		{
			return !item.IsWrapped() && item is ItemDrinkable && (item as ItemDrinkable).IsEmpty;
		}

		/// <summary>
		/// Only possessedObjects[0] is checked. The method returns false, with item set to null,
		/// when the slot is empty or its first object is not an empty cup.
		/// </summary>
		public bool HasEmptyCup(out ItemDraggable item)
		{
			item = null;

			if (possessedObjects.Count > 0)
			{
				var itemDraggable = possessedObjects[0] as ItemDraggable;

				if (itemDraggable != null && IsEmptyCup(itemDraggable))
				{
					item = itemDraggable;
				}
			}
			return item != null;
		}

		public void TryFillCup()
		{
			ItemDraggable item;
			if (HasEmptyCup(out item))
			{
				FillCup(item);
			}
			// The blot is created even when there is no cup to fill.
			CreateBlot();
		}

		void FillCup(ItemDraggable item)
		{
			LocalSceneManager.Instance.SoundPlayer.Play("School_LiquidMachine");

			var cup = item as ItemDrinkable;
			// The cup is consumed before it is filled with the current colour. It then takes the
			// drink effect that was last set.
			cup.Consume();
			cup.Fill(color, true);
			cup.EffectType = drinkEffect;
		}

		void CreateBlot()
		{
			var pos = (Vector2)transform.position;
			// The blot starts 2.5 units (5 × 0.5) above the slot. The slot's unshifted position is
			// passed as the second argument.
			pos.y += 5f * 0.5f;
			DRATEREX.Town.Core.ItemBlotPoolManager.Instance.CreateBlot(pos,
				transform.position, color);
		}
	}
}
