/*
 * Drink container whose liquid is an SVGRenderer that is shown and tinted when filled and hidden
 * when consumed, tracked by isEmpty; both actions are refused for non-consumable containers.
 * Non-consumable ones with a rotateTransform act as stirrers: Rotate pushes a target angle toward
 * rotateEularAngle and Update eases it back to zero and applies it. Saving stores the empty flag
 * and the renderer's color.
 */
using SVGImporter;
using UnityEngine;

public class ItemDrinkable : ItemDraggable
{
    #region  Serilized Field
    [SerializeField]
    bool isEmpty;

    [SerializeField]
    SVGRenderer liquidSVG;
    
    [SerializeField]
    Color liquidColor;
    
    [SerializeField]
    Transform rotateTransform;
    
    [SerializeField]
    Vector3 rotateEularAngle;

    Vector3 targetEularAngle;

    [SerializeField]
    bool isConsumable = true;
    #endregion

    #region Properties
    public bool IsConsumable => isConsumable;
    public Color LiquidColor => liquidColor;
    public bool IsEmpty => isEmpty;
    public DRATEREX.Town.Core.DrinkSpecialEffectType EffectType { get; set; }
    #endregion

    #region Public methods
    public override void Initialize() 
    {
        base.Initialize();
        if (!isEmpty)
        {
            Fill(liquidColor, false);
        }
    }

    public bool Consume()
    {
        // Returns false and changes nothing when the container is not consumable or already empty.
        if(!isConsumable || isEmpty)
        {
            return false;
        }

        liquidSVG.enabled = false;
        isEmpty = true;
        return true;
    }

    public bool Fill(Color c, bool playSound = true)
    {
        if(isConsumable && isEmpty)
        {
            liquidColor = c;
            liquidSVG.color = c;
            liquidSVG.enabled = true;
            isEmpty = false;

            if (playSound)
            {
                ItemSoundManager.Instance.PlayGeneralFillDrinkable(transform);
            }

            return true;
        }

        return false;
    }
    #endregion
    //load save
    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        DrinkableSaveData drinkableData = (DrinkableSaveData)data;
        if(drinkableData.isEmpty)
        {
            Consume();
        }
        else
        {
            // Fill only acts on an empty container, so the flag is set first to let the saved
            // color apply.
            isEmpty = true; //reset
            Fill(drinkableData.liquidColor, false);
        }
    }

    public override SaveData GetSaveData()
    {
        DrinkableSaveData data = new DrinkableSaveData((ItemSaveData)base.GetSaveData());
        data.isEmpty = isEmpty;
        data.liquidColor = liquidSVG.color;
        return data;
    }

    //stir
    public void Rotate()
    {
        // Moves at most 360 degrees per second: with deltaTime 0.02 each call steps 7.2 degrees
        // toward rotateEularAngle; only Update writes it to the transform.
        targetEularAngle = Vector3.MoveTowards(targetEularAngle, rotateEularAngle, 360*Time.deltaTime);
    }

    void Update()
    {
        if(!isConsumable && rotateTransform != null)
        {
            targetEularAngle = Vector3.MoveTowards(targetEularAngle, Vector3.zero, 180 * Time.deltaTime);
            rotateTransform.localEulerAngles = targetEularAngle;
        }
    }
}
