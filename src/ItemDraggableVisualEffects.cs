/*
 * Drives the visual feedback of a draggable item. Cooking tints its SVG renderers toward a baked
 * colour, steam and dripping effects run for a set time or until stopped, a sparkle follows a
 * timed drip that runs out, and a dragging effect plays during drags. Update advances the timers
 * each frame. Effect heights follow the current SVG bounds, and ResetToDefault clears the flags,
 * the bake timer, the tint, the effects and the wrapping.
 */
using ZenvoRix;
using UnityEngine;
using DRATEREX.Town.Core;

public class ItemDraggableVisualEffects : MonoBehaviour {

	/// <summary>
	/// Swapping controllers moves the graphics-change listeners to the new renderers, points each
	/// effect at the new sorting, and re-places the effects. steamEffect and drippingEffect are
	/// used here without a null check.
	/// </summary>
	public virtual SortedRendererController RenderController {
		get { return renderController; }
		set {
			UnlistenToSVGsInController(renderController);
			renderController = value;
			ListenToSVGsInController(renderController);
			steamEffect.SetSortingRendererController(renderController);
			drippingEffect.SetSortingRendererController(renderController);
			if(sparkleEffect != null) {
				sparkleEffect.SetSortingRendererController(renderController);
			}
			if (draggingEffect != null) {
				draggingEffect.SetSortingRendererController(renderController);
			}
			UpdateEffectPositions();
		}
	}
	[SerializeField]
	protected SortedRendererController renderController;

	#region SVGListener
	/// <summary>
	/// Each SVG renderer's graphics-changed event re-places the effects, so they follow a swapped
	/// graphic. The unlisten below must mirror this.
	/// </summary>
	private void ListenToSVGsInController(SortedRendererController controller) {
		if (controller != null) {
			SVGImporter.SVGRenderer svgRenderer;
			foreach (Renderer renderer in controller.Renderers) {
				svgRenderer = renderer.GetComponent<SVGImporter.SVGRenderer>();
				if (svgRenderer != null) {
					svgRenderer.onVectorGraphicsChanged += OnVectorGraphicsChanged;
				}
			}
		}
	}

	private void UnlistenToSVGsInController(SortedRendererController controller) {
		if (controller != null) {
			SVGImporter.SVGRenderer svgRenderer;
			foreach (Renderer renderer in controller.Renderers) {
				svgRenderer = renderer.GetComponent<SVGImporter.SVGRenderer>();
				if (svgRenderer != null) {
					svgRenderer.onVectorGraphicsChanged -= OnVectorGraphicsChanged;
				}
			}
		}
	}

	private void OnVectorGraphicsChanged(SVGImporter.SVGAsset asset) {
		UpdateEffectPositions();
	}

	/// <summary>
	/// Finds the lowest and highest extent of all SVG graphics relative to the controller's y.
	/// Steam goes to the top, dripping to the bottom and sparkle to the middle. Example: a renderer
	/// 0.5 above the controller with pivot y 0.25 and height 2 gives a low of 0.5 - 0.75*2 = -1 and
	/// a high of 0.5 + 0.25*2 = 1, so sparkle sits at 0.
	/// </summary>
	protected virtual void UpdateEffectPositions() {
		if (renderController != null) {
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			SVGImporter.SVGRenderer svgRenderer;
			foreach (Renderer renderer in renderController.Renderers) {
				svgRenderer = renderer.GetComponent<SVGImporter.SVGRenderer>();
				if (svgRenderer != null && svgRenderer.vectorGraphics != null) {
					if ((svgRenderer.transform.position.y - renderController.transform.position.y - (1 - svgRenderer.vectorGraphics.pivotPoint.y) * svgRenderer.vectorGraphics.bounds.size.y) < minY) {
						minY = svgRenderer.transform.position.y - renderController.transform.position.y - (1 - svgRenderer.vectorGraphics.pivotPoint.y) * svgRenderer.vectorGraphics.bounds.size.y;
					}
					if ((svgRenderer.transform.position.y - renderController.transform.position.y + svgRenderer.vectorGraphics.pivotPoint.y * svgRenderer.vectorGraphics.bounds.size.y) > maxY) {
						maxY = svgRenderer.transform.position.y - renderController.transform.position.y + svgRenderer.vectorGraphics.pivotPoint.y * svgRenderer.vectorGraphics.bounds.size.y;
					}
				}
			}
			// With no usable graphic the sentinels are untouched, so both heights fall back to 0.
			minY = minY != float.MaxValue ? minY : 0;
			maxY = maxY != float.MinValue ? maxY : 0;
			steamEffect.transform.localPosition = steamEffect.transform.localPosition.CopyChangeY(maxY);
			drippingEffect.transform.localPosition = drippingEffect.transform.localPosition.CopyChangeY(minY);
			if(sparkleEffect != null) {
				sparkleEffect.transform.localPosition = sparkleEffect.transform.localPosition.CopyChangeY((minY + maxY) / 2);
			}
		}
	}

	#endregion

	private void Update() {
		UpdateCookingEffect();
		UpdateSteamingEffect();
		UpdateDrippingEffect();
	}

	/// <summary>
	/// Only the bake timer is cleared here. The steam and drip timers are reset when their effect
	/// next starts.
	/// </summary>
	public virtual void ResetToDefault() {
		isCooking = false;
		updateCookingEffect = false;
		bakeTimer = 0f;

		isDripping = false;
		isSteaming = false;
		
		SetSVGRenderColor(Color.white);
		if(draggingEffect != null) {
			draggingEffect.Stop();
		}
		if(drippingEffect != null) {
			drippingEffect.Stop();
		}
		if(sparkleEffect != null) {
			sparkleEffect.Stop();
		}
		if(steamEffect != null) {
			steamEffect.Stop();
		}
		WrapItem(WrapEffectType.None);
	}

	#region Wrapping
	[SerializeField]
	private GameObject takeAwayBox;

	private WrapEffectType wrapEffectType = WrapEffectType.None;

	public bool IsWrapped { get { return wrapEffectType != WrapEffectType.None; } }

	/// <summary>
	/// Shows the wrapping over the item; None unwraps it.
	/// </summary>
	public void WrapItem(WrapEffectType type) {
		wrapEffectType = type;
		if (takeAwayBox != null) {
			// The take-away box is the only wrap with a visual. Any other type just records the
			// state.
			takeAwayBox.SetActive(type == WrapEffectType.TakeAwayBox);
		}
	}
	#endregion

	#region Cooking
	public bool IsCooking { get { return isCooking; } }

	private bool isCooking = false;

	private bool updateCookingEffect = false;
	private void UpdateCookingEffect() {
		if (updateCookingEffect) {
			LerpToCookedColor();
		}
	}

	[SerializeField]
	private Color bakedColor = new Color(0.8f, 0.6f, 0.25f, 1f);
	[SerializeField]
	private float bakeTime = 10f;
	private float bakeTimer = 0f;
	/// <summary>
	/// Cooking starts steam with time -1, which the steam update treats as endless, so steam runs
	/// until StopCookingEffect gives it a limit.
	/// </summary>
	public void StartCookingEffect() {
		if (isCooking) {
			return;
		}
		isCooking = true;
		updateCookingEffect = true;
		ItemSoundManager.Instance.PlayGeneralCooking(transform);
		StartSteamingEffect(-1);
	}

	/// <summary>
	/// Steam keeps playing but restarts with a 3 second limit, so it ends 3 seconds later. The tint
	/// keeps the colour it has reached.
	/// </summary>
	public void StopCookingEffect() {
		if (!isCooking) {
			return;
		}
		isCooking = false;
		updateCookingEffect = false;
		steamTimer = 0;
		steamTime = 3;
	}

	/// <summary>
	/// bakeTimer / bakeTime goes from 0 to 1 over bakeTime seconds. With the default 10 s, after 5
	/// s the tint is halfway from white to bakedColor. The timer can overshoot by one frame, and
	/// Color.Lerp clamps that to 1.
	/// </summary>
	private void LerpToCookedColor() {
		if (bakeTimer < bakeTime) {
			bakeTimer += Time.deltaTime;
		} else {
			updateCookingEffect = false;
		}
		Color c = Color.Lerp(Color.white, bakedColor, bakeTimer / bakeTime);
		SetSVGRenderColor(c);
	}

	private void SetSVGRenderColor(Color c) {
		if (renderController != null) {
			SVGImporter.SVGRenderer svgRenderer;
			foreach (Renderer renderer in renderController.Renderers) {
				svgRenderer = renderer.GetComponent<SVGImporter.SVGRenderer>();
				if (svgRenderer != null) {
					svgRenderer.color = c;
				}
			}
		}
	}
	#endregion

	#region Steam
	[SerializeField]
	protected EffectController steamEffect;

	public bool IsSteaming { get { return isSteaming; } }

	private bool isSteaming = false;

	[SerializeField]
	private float steamTime = 10f;
	private float steamTimer = 0f;
	/// <summary>
	/// A steamTime of -1 means no limit, so the timer only advances for timed steam.
	/// </summary>
	private void UpdateSteamingEffect() {
		if (isSteaming && steamTime != -1) {
			if (steamTimer < steamTime) {
				steamTimer += Time.deltaTime;
			} else {
				StopSteamingEffect();
			}
		}
	}

	/// <summary>
	/// Starting steam ends any drip first. Play is only called when steam is not already running,
	/// but the timer and limit are always replaced, so a repeat call restarts the countdown.
	/// </summary>
	public void StartSteamingEffect(float time = -1) {
		if (isDripping) {
			StopDrippingEffect();
		}
		if(!isSteaming && steamEffect != null) {
			steamEffect.Play();
		}
		steamTimer = 0;
		steamTime = time;
		isSteaming = true;
	}

	public void StopSteamingEffect() {
		if (steamEffect != null) {
			steamEffect.Stop();
		}
		isSteaming = false;
	}
	#endregion

	#region Dripping

	[SerializeField]
	protected EffectController drippingEffect;

	public bool IsDripping { get { return isDripping; } }
	private bool isDripping = false;
	[SerializeField]
	private float drippingTime = 5f;
	private float dripTimer = 0f;
	/// <summary>
	/// A timed drip that runs out is followed by the sparkle. An untimed drip (-1) only ends
	/// through StopDrippingEffect and shows no sparkle.
	/// </summary>
	private void UpdateDrippingEffect() {
		if (isDripping && drippingTime != -1) {
			if (dripTimer < drippingTime) {
				dripTimer += Time.deltaTime;
			} else {
				StopDrippingEffect();

				ShowSparkleEffect();
			}
		}
	}

	/// <summary>
	/// The effect and the WaterDripping sound start only on a fresh drip, so repeat calls just
	/// reset the timer and limit. The sound id is kept so StopDrippingEffect can stop it.
	/// </summary>
	public void StartDrippingEffect(float time = -1) {
		if (!isDripping && drippingEffect != null) {
			drippingEffect.Play();

			dripSoundId = LocalSceneManager.Instance.SoundPlayer.Play("WaterDripping", transform);
		}
		dripTimer = 0f;
		drippingTime = time;
		isDripping = true;
	}

	public void StopDrippingEffect() {
		if (drippingEffect != null) {
			// 结束 dripping 声音
			if(dripSoundId != -1) {
				LocalSceneManager.Instance.SoundPlayer.Stop(dripSoundId);
				dripSoundId = -1;
			}
			// 结束特效
			drippingEffect.Stop();
		}
		isDripping = false;
	}
    private int dripSoundId = -1;

	/// <summary>
	/// Example: a 5 s drip after 2 s reports 3. An untimed drip reports -1 - 0 = -1 because its
	/// timer never advances.
	/// </summary>
	public float GetDrippingLeftTime () {
		if(drippingEffect.isPlaying() == false) {
			return -1;
		} else {
			return drippingTime - dripTimer;
		}
	}

	[SerializeField]
	private EffectController sparkleEffect;
	public void ShowSparkleEffect() {
		if (sparkleEffect != null) {
			sparkleEffect.Play();
		}
	}

	public void StopSparkleEffect() {
		if (sparkleEffect != null) {
			sparkleEffect.Stop();
		}
	}
	#endregion

	[SerializeField]
	private EffectController draggingEffect;
	/// <summary>
	/// Removing the handlers before adding them means repeat calls still leave exactly one
	/// subscription per drag event.
	/// </summary>
	public void InitializeDraggingEffects(DPDrag2D drag) {
		if (draggingEffect != null) {
			draggingEffect.SetSortingRendererController(renderController);
			drag.OnDragStart -= OnDragStart;
			drag.OnDragEnd -= OnDragEnd;
			drag.OnDragStart += OnDragStart;
			drag.OnDragEnd += OnDragEnd;
		}
	}

	private void OnDragStart(DPDrag drag) {
		if (draggingEffect != null) {
			draggingEffect.Play();
		}
	}

	private void OnDragEnd (DPDrag drag) {
		if (draggingEffect != null) {
			draggingEffect.Stop();
		}
	}
}
