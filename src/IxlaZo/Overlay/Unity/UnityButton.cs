/*
 * Unity button view. Initialize caches the Button component and the child UnityLabel, and must run
 * before ButtonData is set. Setting ButtonData paints the foreground with the data's colour and
 * tints the optional shadow to half that brightness. It also passes the label data to the text.
 * The Unity click event calls Button_Click, which invokes Click.
 */
using System;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace IxlaZo.Overlay.Unity
{
	public class UnityButton: MonoBehaviour, IUIButton {
		[SerializeField] private Image _buttonForground;
		[SerializeField] private Image _buttonShadow;
		
		private UnityLabel _buttonText;
		private ButtonData _buttonData;
		private Button _button;
		public Action Click { get; set; }

		public ButtonData ButtonData {
			get => _buttonData;
			set {
				_buttonData = value;
				// The three-argument Color constructor sets alpha to 1, so any alpha in the data
				// is dropped.
				_buttonForground.color = new Color(value.BackgroundColor.r, value.BackgroundColor.g,
					value.BackgroundColor.b);
				if(_buttonShadow != null)
					_buttonShadow.color = new Color(_buttonForground.color.r * 0.5f, _buttonForground.color.g * 0.5f,
						_buttonForground.color.b * 0.5f, 1);
				_buttonText.LabelData = value.LabelData;
			}
		}

		public virtual void Initialize() {
			_button = GetComponent<Button>();
			_buttonText = GetComponentInChildren<UnityLabel>();
			if(_buttonText != null) {
				_buttonText.Initialize();
			}
		}

		[UsedImplicitly]
		public void Button_Click()
		{
			Click();
		}

		/// <summary>
		/// Enable and Disable let subclasses toggle interactability, using the Button that
		/// Initialize found.
		/// </summary>
		protected void Enable() {
			_button.interactable = true;
		}

		protected void Disable() {
			_button.interactable = false;
		}
	}
}
