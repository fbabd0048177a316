/*
 * Tracks which edge zone of the screen a dragged item is in and how long it has stayed there. A
 * static queue shared by all instances keeps the item that most recently entered a zone at its
 * head. Left and right zones are the outer 20% of the viewport width. Down and Up apply only to
 * Animal items, at the bottom 10% and top 20%. Changing zone resets the timer; the controller
 * advances it only for the queue head.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraControllerNavigationItem
{
    private ItemDraggable item;
    private CameraControllerDirection itemDirection;
    private float itemTime;
    private bool isAnimal;

    private Vector2 viewportPosition;

    public CameraControllerNavigationItem(ItemDraggable item)
    {
        this.item = item;
        itemTime = 0.0f;
        itemDirection = CameraControllerDirection.None;
        isAnimal = this.item is Animal;
    }

    public ItemDraggable Item
    {
        get { return item; }
    }

    public CameraControllerDirection ItemDirection
    {
        get { return itemDirection; }
    }

    public float ItemTime
    {
        get { return itemTime; }
    }

    public Vector2 ViewportPosition
    {
        get { return viewportPosition; }
    }

    /// <summary>
    /// Checks run in order, so horizontal zones win in corners: a viewport point of (0.1, 0.95) is
    /// Left even for an animal.
    /// </summary>
    public void UpdateDirection(Vector2 viewportPosition)
    {
        this.viewportPosition = viewportPosition;
        if (this.viewportPosition.x < .2f)
        {
            SetDirection(CameraControllerDirection.Left);
        }
        else if (this.viewportPosition.x > .8f)
        {
            SetDirection(CameraControllerDirection.Right);
        }
        else if (isAnimal && this.viewportPosition.y < .1f)
        {
            SetDirection(CameraControllerDirection.Down);
        }
        else if (isAnimal && this.viewportPosition.y > .8f)
        {
            SetDirection(CameraControllerDirection.Up);
        }
        else
        {
            SetDirection(CameraControllerDirection.None);
        }
    }

    /// <summary>
    /// Repeating the same direction returns early, so the timer keeps running. A new non-None
    /// direction moves the item to the front of the queue, and None removes it.
    /// </summary>
    private void SetDirection(CameraControllerDirection direction)
    {
        if (itemDirection == direction)
        {
            return;
        }

        itemDirection = direction;
        itemTime = 0.0f;
        if (direction == CameraControllerDirection.None)
        {
            ItemQueue.Remove(this);
        }
        else
        {
            ItemQueue.Remove(this);
            ItemQueue.Insert(0, this);
        }
    }

    public float UpdateTime()
    {
        itemTime += Time.deltaTime;
        return itemTime;
    }

    public void ResetTime()
    {
        itemTime = 0.0f;
    }

    /// <summary>
    /// Static and shared by every instance. Entries leave it only through SetDirection(None) or the
    /// controller's RemoveDynamicTarget.
    /// </summary>
    public static List<CameraControllerNavigationItem> ItemQueue = new List<CameraControllerNavigationItem>();
}
