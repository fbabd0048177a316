/*
 * A draggable hat item that shows the graphic for hatType. The graphic is refreshed on initialize,
 * on validate and when save data is applied, and the hat type is stored in its own save record.
 */
using UnityEngine;
using LTCommon;
using SVGImporter;
using ZenvoRix;

public class ItemHat : ItemDraggable {

	[SerializeField]
	private SVGRenderer hatSVG;

	[SerializeField, HideInInspector]
	private int hatType;
	public int HatType { get { return hatType; } set { hatType = value; } }

	public override void Initialize() {
		base.Initialize();
		UpdateVisual();
	}

	public void OnValidate() {
		UpdateVisual();
	}

	private void UpdateVisual() {
		SVGAsset graphic = AnimalPartsManager.GetHat(hatType);
		if (graphic != null) {
			hatSVG.vectorGraphics = graphic;
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			if (boxCollider != null) {
				// Here the collider matches the graphic bounds exactly and is raised by half the
				// graphic's height.
				boxCollider.size = graphic.bounds.size.ToVector2();
				boxCollider.offset = new Vector2 (0, graphic.bounds.size.y / 2);
			}
		}
	}

	public override void ApplySaveData (SaveData data) {
		base.ApplySaveData(data);
		AnimalHatSaveData hatData = (AnimalHatSaveData)data;
		hatType = hatData.hatType;
		UpdateVisual();
	}

	public override SaveData GetSaveData() {
		AnimalHatSaveData data = new AnimalHatSaveData((ItemSaveData)base.GetSaveData());
		data.hatType = hatType;
		return data;
	}
}
