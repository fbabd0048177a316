/*
 * Dresses an animal from the shared parts asset and runs its facial expressions. Changing the
 * animal type or costume type looks the graphics up again through AnimalPartsManager and assigns
 * them to the body and cloth renderers, while SetFace swaps the face graphic and schedules what
 * comes next: a return to Normal after a given time, or a blink after two to four seconds.
 * Initialize applies all three at start; OnValidate reapplies body and costume in the editor,
 * where scheduling and attach-point moves are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;
using ZenvoRix;
using DPUtility;
using System;

public class AnimalVisual : MonoBehaviour
{
    /// <summary>
    /// Raised on every SetFace call, including repeats of the same face and the return to Normal
    /// after a blink.
    /// </summary>
    public Action<AnimalFaceType> OnFaceTypeChanged;

    [SerializeField] private AnimalType animalType;

    [SerializeField] private AnimalCostumeType costumeType;

    [SerializeField] private AnimalFaceType faceType;

    [SerializeField] private SVGRenderer head;
    [SerializeField] private SVGRenderer hair;
    [SerializeField] private SVGRenderer leftHand;
    [SerializeField] private SVGRenderer rightHand;
    [SerializeField] private SVGRenderer leftLeg;
    [SerializeField] private SVGRenderer rightLeg;
    [SerializeField] private SVGRenderer body;
    [SerializeField] private SVGRenderer face;

    [SerializeField] private SVGRenderer leftHandCloth;
    [SerializeField] private SVGRenderer rightHandCloth;
    [SerializeField] private SVGRenderer leftLegCloth;
    [SerializeField] private SVGRenderer rightLegCloth;
    [SerializeField] private SVGRenderer bodyCloth;

    [SerializeField] private AnimalLimpManager limpManager;

    [SerializeField] private Transform glassAttachPointTransform;
    [SerializeField] private Transform hatAttachPointTransform;
    [SerializeField] private Transform mouthAttachPointTransform;

    /// <summary>
    /// Handle of the pending face change or blink; SetFace stops it before scheduling another.
    /// </summary>
    private IEnumerator faceInvoke;

    #region Initialize & Validate

    private void OnValidate()
    {
        // These are used to set design time placeholders
        SetBodyParts();
        SetCostumeParts();        
    }

    public void Initialize()
    {
        SetBodyParts();
        SetCostumeParts();
        SetFace( AnimalFaceType.Normal );
    }
    #endregion

    #region Animal Type

    public void SetAnimalType( AnimalType newType )
    {
        animalType = newType;
        SetBodyParts();
    }

    public AnimalType GetAnimalType()
    {
        return animalType;
    }

    #endregion

    #region Costume Type

    public void SetCostumeType( AnimalCostumeType newCostumeType )
    {
        costumeType = newCostumeType;
        SetCostumeParts();
    }

    public AnimalCostumeType GetAnimalCostumeType()
    {
        return costumeType;
    }

    #endregion

    public AnimalFaceType GetAnimalFaceType()
    {
        return faceType;
    }

    public bool IsChild
    {
        // Looked up each time from the animal type's graphics rather than stored.
        get { return AnimalPartsManager.GetSVG(animalType).IsChild; }
    }

    #region Face Type

    public void SetFace(AnimalFaceType newFaceType, float time = 0)
    {
        AnimalSVGs animal = AnimalPartsManager.GetSVG(animalType);

        faceType = newFaceType;

        // The face graphic changes in edit mode too; only the timers below need play mode.
        face.vectorGraphics = animal.GetFace(faceType);

        if (Application.isPlaying)
        {
            this.StopIEnumerator( faceInvoke );

            // A positive time holds the new face and then returns to Normal, so a face set with
            // time 1.5 shows for 1.5 seconds; zero or less keeps it and only schedules a blink,
            // which acts only if the face is Normal.
            if (time > 0)
            {   
                faceInvoke = this.Invoke( () => SetFace( AnimalFaceType.Normal ), time );
            }
            else
            {
                faceInvoke = this.Invoke( Blink, UnityEngine.Random.Range( 2f, 4f ) );
            }

        }

        if(OnFaceTypeChanged != null)
        {
            OnFaceTypeChanged.Invoke(faceType);
        }
    }

    #endregion
    
    public bool IsVisible()
    {
        // Starts as whether the face renderer exists; when a body renderer is set, the body's
        // Renderer.isVisible decides instead, which Unity reports as true while any camera renders
        // it.
        bool isGameObject = face;
        if( body != null )
        {
            var bodyRenderer = body.GetComponent<Renderer>();
            isGameObject = bodyRenderer.isVisible;
        }
        return isGameObject;

    }

    /// <summary>
    /// Only blinks from Normal. The sleeping graphic shows for 0.2 s while the face type stays
    /// Normal (a blink is no sleep), then SetFace(Normal) schedules the next blink, so blinking
    /// repeats by itself. A non-Normal face set without a time ends the loop at its next Blink.
    /// </summary>
    private void Blink()
    {
        if( faceType == AnimalFaceType.Normal )
        {
            face.vectorGraphics = AnimalPartsManager.GetSVG( animalType ).GetFace( AnimalFaceType.Sleeping );
            faceInvoke = this.Invoke( () => SetFace( AnimalFaceType.Normal ), 0.2f );
        }
    }

    #region Private Methods

    private void SetBodyParts()
    {
        AnimalSVGs animal = AnimalPartsManager.GetSVG( animalType );

        head.vectorGraphics = animal.GetBodyPart( AnimalPartType.Head );
        hair.vectorGraphics = animal.GetBodyPart( AnimalPartType.Hair );
        body.vectorGraphics = animal.GetBodyPart( AnimalPartType.Body );

        // Both hands share the animal's one arm graphic, and both legs its one leg graphic.
        leftHand.vectorGraphics = animal.GetBodyPart( AnimalPartType.Arm );
        rightHand.vectorGraphics = animal.GetBodyPart( AnimalPartType.Arm );
        leftLeg.vectorGraphics = animal.GetBodyPart( AnimalPartType.Leg );
        rightLeg.vectorGraphics = animal.GetBodyPart( AnimalPartType.Leg );
        // Attach points move only in play mode, so editing values in the inspector does not shift
        // the scene's transforms.
        if (Application.isPlaying)
        {
            glassAttachPointTransform.localPosition =
                glassAttachPointTransform.localPosition.CopyChangeY(animal.GlassesOffset);
            hatAttachPointTransform.localPosition =
                hatAttachPointTransform.localPosition.CopyChangeY(animal.HatOffset);
            mouthAttachPointTransform.localPosition =
                mouthAttachPointTransform.localPosition.CopyChangeY(animal.MouthOffset);
        }

        limpManager.SetSize( animal.IsChild );
        // The face is reapplied because each animal type has its own face graphics; the face type
        // itself stays as it was.
        face.vectorGraphics = animal.GetFace(faceType);
    }

    private void SetCostumeParts()
    {
        AnimalCostume costume = AnimalPartsManager.GetCostume( costumeType );

        // The costume type needs an entry in the parts manager, as GetCostume returns null for a
        // missing one. Head is never requested, so the costume's error log is not reached.
        bodyCloth.vectorGraphics = costume.GetBodyPart( AnimalPartType.Body );
        leftHandCloth.vectorGraphics = costume.GetBodyPart( AnimalPartType.Arm );
        rightHandCloth.vectorGraphics = costume.GetBodyPart( AnimalPartType.Arm );
        leftLegCloth.vectorGraphics = costume.GetBodyPart( AnimalPartType.Leg );
        rightLegCloth.vectorGraphics = costume.GetBodyPart( AnimalPartType.Leg );
    }

    #endregion
}
