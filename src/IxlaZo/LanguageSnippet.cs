/*
 * Fills the attached UI Text with the localized string for the Snippet key on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo
{
  public class LanguageSnippet : MonoBehaviour
	{
		public string Snippet;

		private void Awake()
		{
			LocalizeText();
		}

		public void LocalizeText()
		{
			this.GetComponent<Text>().text = LanguageManager.GetManager().GetSnippet(Snippet);
		}
	}
}
