/*
 * A draggable glasses item that shows the graphic for glassType from the parts manager. The
 * graphic is refreshed on initialize, on validate and when save data is applied, and the glass
 * type is stored in its own save record.
 */
using ZenvoRix;
using LTCommon;
using SVGImporter;
using UnityEngine;

public class ItemGlasses : ItemDraggable {

	[SerializeField]
	private SVGRenderer glassSVG;

	[SerializeField, HideInInspector]
	private int glassType;
	public int GlassType { get { return glassType; } set { glassType = value; } }

	public override void Initialize() {
		base.Initialize();
		UpdateVisual();
	}

	public void OnValidate() {
		UpdateVisual();
	}

	private void UpdateVisual() {
		SVGAsset graphic = AnimalPartsManager.GetGlasses(glassType);
		if (graphic != null) {
			glassSVG.vectorGraphics = graphic;
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			if (boxCollider != null) {
				Vector3 size;
                Bounds svgBounds = graphic.bounds;
				size = svgBounds.size;
				// The collider is 10% wider and 30% taller than the graphic, e.g. 2 by 1 becomes
				// 2.2 by 1.3, and it is shifted up by half the graphic's height.
				size.x *= 1.1f;
				size.y *= 1.3f;
				boxCollider.size = size.ToVector2();
				boxCollider.offset = new Vector2 (0, graphic.bounds.size.y / 2);
			}
		}
	}

	public float GetGlassCenterPoint() {
		return glassSVG.vectorGraphics.bounds.size.y / 2f;
	}

	public override void ApplySaveData(SaveData data) {
		base.ApplySaveData(data);
		AnimalGlassesSaveData glassData = (AnimalGlassesSaveData)data;
		glassType = glassData.glassType;
		UpdateVisual();
	}

	public override SaveData GetSaveData() {
		AnimalGlassesSaveData data = new AnimalGlassesSaveData((ItemSaveData)base.GetSaveData());
		data.glassType = glassType;
		return data;
	}
}
