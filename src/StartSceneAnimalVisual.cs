/*
 * Assigns SVG artwork to a start-scene character's body, face and costume renderers based on the
 * selected animal, face and costume types. Setting the animal type refreshes the body parts and
 * the face. Setting the costume refreshes only the cloth renderers, and setting the face replaces
 * just the face graphic. OnValidate and Initialize both rebuild everything, so inspector edits and
 * runtime setup give the same result. All artwork comes from AnimalPartsManager lookups keyed by
 * the current enum values.
 */
using UnityEngine;

public class StartSceneAnimalVisual : MonoBehaviour, IInitializeable
{
  [SerializeField] AnimalType animalType;
  [SerializeField] AnimalCostumeType costumeType;
  [SerializeField] AnimalFaceType faceType;
  [SerializeField] SVGImporter.SVGRenderer head;
  [SerializeField] SVGImporter.SVGRenderer hair;
  [SerializeField] SVGImporter.SVGRenderer body;
  [SerializeField] SVGImporter.SVGRenderer face;
  [SerializeField] SVGImporter.SVGRenderer handLeft;
  [SerializeField] SVGImporter.SVGRenderer handRight;
  [SerializeField] SVGImporter.SVGRenderer legLeft;
  [SerializeField] SVGImporter.SVGRenderer legRight;
  [SerializeField] SVGImporter.SVGRenderer clothBody;
  [SerializeField] SVGImporter.SVGRenderer clothHandLeft;
  [SerializeField] SVGImporter.SVGRenderer clothHandRight;
  [SerializeField] SVGImporter.SVGRenderer clothLegLeft;
  [SerializeField] SVGImporter.SVGRenderer clothLegRight;
  [SerializeField] StartSceneAnimalLimpManager limpManager;

  public void Initialize()
  {
    OnValidate();
  }

  /// <summary>
  /// Unity calls this in the editor when serialized values change, so editing the type fields in
  /// the inspector updates the visible art without entering play mode.
  /// </summary>
  private void OnValidate()
  {
    UpdateBodyParts();
    UpdateCostumeParts();
  }

  public void SetAnimalType(AnimalType animalType)
  {
    this.animalType = animalType;
    UpdateBodyParts();
  }

  public AnimalType GetAnimalType()
  {
    return animalType;
  }

  public void SetCostumeType(AnimalCostumeType costumeType)
  {
    this.costumeType = costumeType;
    UpdateCostumeParts();
  }

  public AnimalCostumeType GetCostumeType()
  {
    return costumeType;
  }

  /// <summary>
  /// The face is looked up in the current animalType's set, so the stored faceType means a face of
  /// whichever animal is selected at the time.
  /// </summary>
  public void SetFace(AnimalFaceType faceType)
  {
    this.faceType = faceType;
    face.vectorGraphics = AnimalPartsManager.GetSVG(animalType).GetFace(this.faceType);
  }

  private void UpdateBodyParts()
  {
    AnimalSVGs animalSvg = AnimalPartsManager.GetSVG(animalType);
    head.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Head);
    hair.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Hair);
    body.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Body);
    // Both hands get the single Arm graphic and both legs the single Leg graphic; left and right
    // differ only through their renderer objects.
    handLeft.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Arm);
    handRight.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Arm);
    legLeft.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Leg);
    legRight.vectorGraphics = animalSvg.GetBodyPart(AnimalPartType.Leg);
    // Passes the animal set's IsChild flag to the limb manager's SetSize.
    limpManager.SetSize(animalSvg.IsChild);
    // Reapplies the stored face so it is taken from the newly selected animal's face set.
    SetFace(faceType);
  }

  private void UpdateCostumeParts()
  {
    AnimalCostume animalCostume = AnimalPartsManager.GetCostume(costumeType);
    // The cloth renderers mirror the body-part layout: one Body graphic, the Arm graphic on both
    // hands and the Leg graphic on both legs.
    clothBody.vectorGraphics = animalCostume.GetBodyPart(AnimalPartType.Body);
    clothHandLeft.vectorGraphics = animalCostume.GetBodyPart(AnimalPartType.Arm);
    clothHandRight.vectorGraphics = animalCostume.GetBodyPart(AnimalPartType.Arm);
    clothLegLeft.vectorGraphics = animalCostume.GetBodyPart(AnimalPartType.Leg);
    clothLegRight.vectorGraphics = animalCostume.GetBodyPart(AnimalPartType.Leg);
  }
}
