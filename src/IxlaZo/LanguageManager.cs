using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxlaZo
{
	/// <summary>
	/// Lazily created single instance. The language is chosen and loaded once, in the constructor,
	/// and is never reloaded afterwards.
	/// </summary>
	public class LanguageManager
	{
		private const string LanguagePath = "IAP/Languages/";
		private static LanguageManager _manager;
		private Dictionary<string, string> _snippetLookup = new Dictionary<string, string>();

		private LanguageManager()
		{
			var language = LanguageHelper.GetLanguage();

			LoadLanguage(language);
		}

		/// <summary>
		/// Get's the LanguageManager instance. There should only be one Language manager at a time.
		/// </summary>
		public static LanguageManager GetManager()
		{
			if (_manager == null)
			{
				_manager = new LanguageManager();
			}

			return _manager;
		}

		/// <summary>
		/// Load's a specific language.
		/// </summary>
		private void LoadLanguage(Language language)
		{
			var languageTextAsset = LoadLanguageTextAsset(language);

			_snippetLookup = CreateSnippetLookup(languageTextAsset);
		}

		/// <summary>
		/// Loads the languageTextAsset in to a pair lookup table where it's first Csv entry is the key along with the next entry
		/// being the associated value.
		/// </summary>
		private Dictionary<string, string> CreateSnippetLookup(TextAsset languageTextAsset)
		{
			var snippetLookup = new Dictionary<string, string>();

			if (languageTextAsset != null)
			{
				// Entries are read strictly as alternating key and value, split on commas only. A
				// value therefore cannot hold a comma, and a final key with no value is dropped.
				// For a repeated key, the last value wins.
				var entries = new List<string>(languageTextAsset.text.Split(','));
				var charsToRemove = new[] {'\r','\n' };

				string snippetKey = string.Empty;
				bool doKey = true;

				foreach (var entry in entries)
				{
					if (doKey)
					{
						// Only keys are trimmed of line breaks; values are stored as read.
						snippetKey = entry.Trim(charsToRemove);
						doKey = false;
					}
					else
					{
						snippetLookup[snippetKey] = entry;
						doKey = true;
					}
				}
			}

			return snippetLookup;
		}

		/// <summary>
		/// If the requested language doesn't exist than Load English by default.
		/// </summary>
		private TextAsset LoadLanguageTextAsset(Language language)
		{
			// Falls back to English when the requested language file is missing. If English is
			// missing too, this returns null and every lookup stays empty.
			TextAsset languageTextAsset = Resources.Load<TextAsset>(LanguagePath + language.ToString());
			
			if (languageTextAsset == null)
			{
				languageTextAsset = Resources.Load<TextAsset>(LanguagePath + Language.English.ToString());
			}

			return languageTextAsset;
		}

		/// <summary>
		/// Unknown ids give an empty string. '|' in a value stands for a comma, because commas
		/// separate entries in the file.
		/// </summary>
		public string GetSnippet(string snippetId)
		{
			var snippet = string.Empty;

			if (_snippetLookup.ContainsKey(snippetId))
			{
				snippet = _snippetLookup[snippetId];
				snippet = snippet.Replace('|', ',');
			}

			return snippet;
		}
	}
}
