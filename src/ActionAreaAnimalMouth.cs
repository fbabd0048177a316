/*
 * Takes food and drink items dropped on an animal's mouth, tweens them to the area's local origin
 * and consumes them. Consumables shrink away and are hidden while the animal briefly looks happy,
 * and an eating or drinking sound and a food-coloured effect play. Drinkables are consumed,
 * released from the area, and then tweened into the first free hand slot or down to the animal's
 * floor level, where they reappear and reattach. It also drives a toothbrush effect that stays
 * alive for one second after each call and stops as soon as the animal falls asleep. Before a
 * save, any running fall-down tween is completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ActionAreaAnimalMouth: ActionArea
{
    const string SOUNDNAME_EATING = "Eating";
    const string SOUNDNAME_DRINKING = "Drinking";

    [SerializeField] private Animal parentAnimal;
    [SerializeField] private ActionAreaAttach[] animalHandSlots;
    [SerializeField] private EffectController eatEffect;
    [SerializeField] private EffectController drinkEffect;
    [SerializeField] private EffectController toothBrushEffect;
    [SerializeField] protected float fallDownDuration = 0.75f;

    Coroutine eatCoroutine;
    IEnumerator toothpasteCoroutine;
    Sequence fallDownSequence;
    /// <summary>
    /// Food types that count as drinks: an ItemConsumable whose FoodType is in this list plays the
    /// drinking sound instead of the eating one.
    /// </summary>
    FoodItemTypes[] drinkItemTypes = new FoodItemTypes[]{
        FoodItemTypes.Fruitjuice,
        FoodItemTypes.Sodacan,
        FoodItemTypes.Water,
        FoodItemTypes.Milk
    };

    public override void Initialize()
    {
        base.Initialize();

        // Unsubscribing before subscribing keeps a repeated Initialize from attaching the handler
        // twice.
        parentAnimal.AnimalVisual.OnFaceTypeChanged -= OnFaceTypeChanged;
        parentAnimal.AnimalVisual.OnFaceTypeChanged += OnFaceTypeChanged;

        LocalSceneManager.Instance.OnScenePreparingSave -= OnSceneSaving;
        LocalSceneManager.Instance.OnScenePreparingSave += OnSceneSaving;
    }

    private void OnSceneSaving()
    {
        // The handler removes itself, so only the first save after Initialize completes the
        // fall-down; a later Initialize subscribes it again.
        LocalSceneManager.Instance.OnScenePreparingSave -= OnSceneSaving;
        if (fallDownSequence != null)
        {
            // Kill(true) completes the tween instead of dropping it, so OnFallDownFinished runs
            // and the drink is shown, reattached and rescaled before the scene state is saved.
            fallDownSequence.Kill(true);
        }
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null)
    {
        bool retVal = false;

        // An empty drinkable is refused before any other check, so it stays where it is.
        if (item is ItemDrinkable && (item as ItemDrinkable).IsEmpty)
        {
            //It's an empty drinkable.
            return false;
        }

        // Tweening is always forced on here, so placement goes through DoPlaceSequence and
        // OnItemPositioned is reached from the tween's callback.
        if (CanEat(item) && base.TriggerAction(item, true, desiredPosition))
        {
            retVal = true;
        }

        return retVal;
    }

    protected override Sequence DoPlaceSequence(ItemDraggable itemDraggable)
    {
        // Targets local position zero, the same local-space convention the slot area uses when it
        // converts its world target with InverseTransformPoint; OnItemPositioned runs when the
        // move ends.
        return ItemTweener.MoveItemDraggable(itemDraggable, Vector2.zero, true, OnItemPositioned);
    }

    private bool CanEat(ItemDraggable item)
    {
        return item is ItemConsumable || item is ItemDrinkable;
    }

    private void OnFaceTypeChanged(AnimalFaceType type)
    {
        if (type == AnimalFaceType.Sleeping)
        {
            // Falling asleep cancels the pending one-second reset and stops the effect at once.
            this.StopIEnumerator(toothpasteCoroutine);
            ToggleToothBrushEffect(false);
        }
    }

    /// <summary>
    /// Each call with true restarts a one-second timer, so repeated calls keep the effect and the
    /// happy face going until a full second passes without one; false stops the effect and clears
    /// the face.
    /// </summary>
    public void ToggleToothBrushEffect(bool enabled)
    {
        if (enabled)
        {
            //when animal is sleeping we dont change face or play sound.
            if (parentAnimal.AnimalVisual.GetAnimalFaceType() == AnimalFaceType.Sleeping)
            {
                return;
            }

            if (!toothBrushEffect.isPlaying())
            {
                toothBrushEffect.Play(0);
            }

            ToggleAnimalFace(true);
            // Stopping the previous timer first means only the latest call's reset runs.
            this.StopIEnumerator(toothpasteCoroutine);
            toothpasteCoroutine = this.Invoke(() => { //reset effect after 1 second
                ToggleToothBrushEffect(false);
            }, 1);
        }
        else
        {
            toothBrushEffect.Stop();
            ToggleAnimalFace(false);
        }
    }

    private void ToggleAnimalFace(bool isHappy)
    {
        if (parentAnimal.AnimalVisual.GetAnimalFaceType() != AnimalFaceType.Sleeping)
        {
            // Undefined serves as the not-happy face; a sleeping face is never overwritten.
            parentAnimal.AnimalVisual.SetFace(isHappy ? AnimalFaceType.Happy : AnimalFaceType.Undefined);
        }
    }

    protected override void OnItemPositioned(ItemDraggable item)
    {
        base.OnItemPositioned(item);

        if (item is ItemDrinkable)
        { 
            ItemDrinkable drinkableItem = item.GetComponent<ItemDrinkable>();
            // Consume's result only decides whether the drink effect plays; the drink falls back
            // down either way.
            bool canPlayDrinkEffect = drinkableItem.Consume();
            // The item is released from this area before it is hidden and unparented, so it can
            // fall on its own.
            InterruptAction(drinkableItem);
            drinkableItem.ToggleObject(false);
            drinkableItem.transform.parent = null;

            // Kept in a field so OnSceneSaving can complete it; a newer drink replaces the
            // reference.
            fallDownSequence = DOTween.Sequence();
            fallDownSequence.Join(ItemTweener.ScaleDownItemDraggable(drinkableItem));
            fallDownSequence.Join(GetFallDownTween(drinkableItem));
            fallDownSequence.OnComplete(() => {
                OnFallDownFinished(drinkableItem);
            });

            if (canPlayDrinkEffect)
            {
                DoDrinkAction(item);
            }
        }
        else
        {
            (item as ItemConsumable).Consume();

            // Registering the shrink sequence lets the base class kill it if the action is
            // interrupted; once the food has shrunk away it is hidden.
            Sequence sequence = ItemTweener.ScaleDraggable(item, Vector2.zero, OnEaten);
            itemDraggableSequences.Add(item, sequence);
            DoEatAction(item);
        }
    }

    /// <summary>
    /// Undoes the fall-down: the drink is shown again, asked to attach to whatever area it landed
    /// on, and given back the full scale that ScaleDownItemDraggable removed.
    /// </summary>
    private void OnFallDownFinished(ItemDraggable item)
    {
        item.ToggleObject(true);
        item.TryToAttach();
        item.transform.localScale = Vector3.one;
    }

    protected virtual Tweener GetFallDownTween(ItemDraggable previousItemDraggable)
    {
        // Hand slots are tried in array order, and the first one possessing nothing receives the
        // drink.
        foreach (ActionAreaAttach attachPoint in animalHandSlots)
        {
            if (attachPoint.PossessedObjects.Count < 1)
            {
                return previousItemDraggable.transform.DOMove(attachPoint.transform.position, fallDownDuration).SetEase(Ease.OutBack);
            }
        }

        // if we have all the hands attached, play the fall down to the floor
        return previousItemDraggable.transform.DOMoveY(parentAnimal.transform.position.y + parentAnimal.FallOnFloorPositionY, fallDownDuration).SetEase(Ease.OutBack);
    }

    void OnEaten(ItemDraggable item)
    {
        // Dropped from the sequence map once finished, so the item is no longer tracked as being
        // placed.
        itemDraggableSequences.Remove(item);
        item.gameObject.SetActive(false);
    }

    void DoEatAction(ItemDraggable item)
    {
        PlayEatAnimation();
        //stop item effects
        if(item.EffectManager != null)
        {
            item.EffectManager.StopDrippingEffect();
            item.EffectManager.StopSteamingEffect();
            item.EffectManager.StopCookingEffect();            
        }

        bool isDrink = false;

        if (item is ItemConsumable)
        {
            // Only consumables can count as drinks here; a consumable whose FoodType is found in
            // drinkItemTypes gets index 0 or more and plays "Drinking".
            isDrink = Array.IndexOf(drinkItemTypes, (item as ItemConsumable).FoodType) >= 0;
        }

        ItemSoundManager.Instance.PlayCustomItemSound(isDrink ? SOUNDNAME_DRINKING : SOUNDNAME_EATING, transform);

        if(eatEffect != null)
        {
            // The effect takes the consumable's FoodColor; OnItemPositioned routes only
            // non-drinkable items here.
            eatEffect.Play((item as ItemConsumable).FoodColor);
        }
    }

    void DoDrinkAction(ItemDraggable item)
    {
        // One happy pulse of 1 second, whereas eating gives two pulses of 0.25 seconds each.
        parentAnimal.AnimalVisual.SetFace(AnimalFaceType.Happy, 1f);
        ItemSoundManager.Instance.PlayCustomItemSound(SOUNDNAME_DRINKING, transform);
        if(drinkEffect != null)
        {
            drinkEffect.Play((item as ItemDrinkable).LiquidColor);
        }
    }

    void PlayEatAnimation()
    {
        // Restarting prevents two eating loops from overlapping.
        if(eatCoroutine != null)
        {
            StopCoroutine(eatCoroutine);
        }

        eatCoroutine = StartCoroutine(EatCoroutine());
    }

    IEnumerator EatCoroutine()
    {
        // Two passes show a 0.25-second happy face at 0 s and again at 0.5 s, so the loop ends
        // after about one second.
        int loop = 2;
        while (loop > 0)
        {
            loop --;
            parentAnimal.AnimalVisual.SetFace(AnimalFaceType.Happy, 0.25f);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
