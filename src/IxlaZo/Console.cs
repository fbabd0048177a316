/*
 * Shows an on-screen debug console that collects Unity log messages and draws them in a panel
 * along the bottom of the screen. The static Console class creates or destroys one ConsoleGO
 * object. That object registers itself as the single instance, subscribes to
 * Application.logMessageReceived and keeps up to 1000 entries with per-type counts. On each OnGUI
 * pass it scales its layout to the screen against a 1280x800 reference. It then draws either the
 * panel, with a toolbar, collapse and filter toggles and the entry list, or a single button to
 * show the panel again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace IxlaZo
{
	public static class Console
	{
		public static void Display()
		{
			// Awake also destroys any second ConsoleGO, but this check avoids creating a
			// GameObject that would only be thrown away.
			if (ConsoleGO.Instance == null)
			{
				var go = new GameObject("Console");
				go.AddComponent<ConsoleGO>();
			}
		}

		public static void Hide()
		{
			if (ConsoleGO.Instance != null)
			{
				// OnDestroy then clears Instance, so a later Display starts a new console with an
				// empty entry list.
				UnityEngine.Object.Destroy(ConsoleGO.Instance.gameObject);
			}
		}
	}

	public class ConsoleGO : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the integer value of LogType (Error, Assert, Warning, Log, Exception in
		/// Unity's order), so the order here must match that enum.
		/// </summary>
		private static readonly Color[] TypeColors = new[]
		                                             	{
			Color.red,		// Error
			Color.magenta,	// Assert
			Color.yellow,	// Warning
			Color.white,	// Message
			Color.red,		// Exception
		};

		private const float WindowMarginX = 10f;
		private const float WindowMarginY = 10f;
		private const int MaxEntries = 1000;
		/// <summary>
		/// Panel height in pixels at the reference resolution; OnGUI multiplies it by the vertical
		/// resolution ratio.
		/// </summary>
		private readonly int windowheight = 150;
		private Vector2 _defaultResolution = new Vector2(1280, 800);
		private bool _autoScroll = true;
		/// <summary>
		/// Hiding only stops the panel from drawing; logs are still captured while it is hidden.
		/// </summary>
		[SerializeField]
		private bool _isVisible = true;
		/// <summary>
		/// Decides which log types are stored at all; with Warning false, warnings are dropped
		/// before they reach the list or the counts.
		/// </summary>
		private readonly LogMask _captureLogMask = new LogMask
		                                                    {
			                                                    	Message = true,
			                                                    	Warning = false,
			                                                    	Error = true,
		                                                    	};
		/// <summary>
		/// Decides which stored types are listed; the toolbar filter buttons toggle these flags.
		/// </summary>
		private readonly LogMask _filterLogMask = new LogMask
		                                                   {
			                                                   	Message = true,
			                                                   	Warning = false,
			                                                   	Error = true,
		                                                   	};
		/// <summary>
		/// Log types that force the panel visible when they arrive, here only the error group.
		/// </summary>
		private readonly LogMask _autoShowOnLogMask = new LogMask
		                                                       {
			                                                       	Message = false,
			                                                       	Warning = false,
			                                                       	Error = true,
		                                                       	};

		/// <summary>
		/// Oldest entry first; CaptureLog removes from the front once MaxEntries is reached.
		/// </summary>
		private List<Entry> _entries;
		/// <summary>
		/// Totals over the whole buffer, kept in step with _entries by CaptureLog and Clear.
		/// </summary>
		private int _messageCount;
		private int _warningCount;
		private int _errorCount;
		private Vector2 _scrollPosition;
		private bool _collapse;

		private GUIStyle _activeButton;
		private GUIStyle _notActiveButton;
		private GUIStyle _activeDebugFilter;
		private GUIStyle _activeWarningFilter;
		private GUIStyle _activeErrorFilter;
		private GUIStyle _deactivatedFilter;
		/// <summary>
		/// Counts shown on the filter buttons; in collapsed mode they count only distinct entries.
		/// </summary>
		private int _drawMessageCount;
		private int _drawWarningCount;
		private int _drawErrorCount;
		private Vector2 _currentResolutionRatio;

		/// <summary>
		/// Set by the first ConsoleGO to wake and cleared only by that same object's OnDestroy.
		/// </summary>
		public static ConsoleGO Instance { get; private set; }

		private void Awake()
		{
			if (Instance == null)
			{
				_entries = new List<Entry>(MaxEntries);
				Application.logMessageReceived += CaptureLog;
				// Keeps the console, and its log subscription, alive across scene loads.
				DontDestroyOnLoad(gameObject);
				Instance = this;
			}
			else
			{
				// A duplicate is destroyed; its OnDestroy sees it is not Instance and leaves the
				// subscription alone.
				Destroy(gameObject);
			}
		}

		private void OnDestroy()
		{
			if (this == Instance)
			{
				Application.logMessageReceived -= CaptureLog;
				Instance = null;
			}
		}

		private void OnGUI()
		{
			// Computed even when the panel is hidden, because the show button is sized with the
			// same ratio.
			CalculateCurrentResRation();

			if (_isVisible)
			{
				SetupGUIStyles();
				// Example: at 1920x1200 the ratio is 1.5, so the panel is 225 high and starts at
				// 1200 - 225 - 15 = 960.
				float startYpos = Screen.height - (windowheight * _currentResolutionRatio.y) - (WindowMarginY * _currentResolutionRatio.y);
				GUI.skin.button.fontSize = (int)(15 * _currentResolutionRatio.x);
				// The x margin is not scaled; the width subtracts 20 to leave a 10-pixel margin on
				// each side.
				GUILayout.BeginArea(new Rect(WindowMarginX, startYpos, (Screen.width - 20), windowheight * _currentResolutionRatio.y), GUI.skin.box);

				DrawGUI();

				GUILayout.EndArea();

			}
			else if(GUI.Button(new Rect(WindowMarginX, Screen.height - 50 * _currentResolutionRatio.y, GetButtonSize("Show debug console").x, GetButtonSize("Show debug console").y * _currentResolutionRatio.y), "Show debug console"))
			{
				// Only sets the flag; the panel appears on the next OnGUI pass.
				ShowDebug();
			}
		}

		private void DrawGUI()
		{
			var bigTextStyle = new GUIStyle(GUI.skin.box);
			bigTextStyle.alignment = TextAnchor.UpperLeft;
			bigTextStyle.fontSize = (int)(15 * _currentResolutionRatio.x);

			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			{
				if (GUILayout.Button("Hide", GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(75 * _currentResolutionRatio.x)))
				{
					HideDebug();
				}

				GUILayout.Space(10);

				// Clear is greyed out when there is nothing to clear; the next line turns enabling
				// back on so later controls stay usable.
				GUI.enabled = _entries.Count != 0;
				if (GUILayout.Button("Clear", GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(75 * _currentResolutionRatio.x)))
				{
					Clear();
				}
				GUI.enabled = true;

				GUILayout.Space(10);

				if (_collapse)
				{
					// Green text marks an active toggle and red an inactive one; clicking flips
					// the flag, which takes effect when the list is built below.
					if (GUILayout.Button("Collapse", _activeButton, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(GetButtonSize("Collapse").x)))
					{
						_collapse = false;
					}
				}
				else
				{
					if (GUILayout.Button("Collapse", _notActiveButton, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(GetButtonSize("Collapse").x)))
					{
						_collapse = true;
					}
				}

				GUILayout.Space(10);
				if (_autoScroll)
				{
					if (GUILayout.Button("Auto Scroll", _activeButton, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(GetButtonSize("Auto Scroll").x)))
					{
						_autoScroll = false;
					}
				}
				else
				{
					if (GUILayout.Button("Auto Scroll", _notActiveButton, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(GetButtonSize("Auto Scroll").x)))
					{
						_autoScroll = true;
					}
				}

				GUILayout.Space(10);

				if (GUILayout.Button("Scroll to bottom", GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(120 * _currentResolutionRatio.x)))
				{
					ScrollToBottom();
				}

				GUILayout.Space(10);

				if (_filterLogMask.Message)
				{
					if (GUILayout.Button(" " + _drawMessageCount + " Message(s)", _activeDebugFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Message = false;
					}
				}
				else
				{
					if (GUILayout.Button(" " + _drawMessageCount + " Message(s)", _deactivatedFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Message = true;
					}
				}

				GUILayout.Space(10);

				if (_filterLogMask.Warning)
				{
					if (GUILayout.Button(" " + _drawWarningCount + " Warning(s)", _activeWarningFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Warning = false;
					}
				}
				else
				{
					if (GUILayout.Button(" " + _drawWarningCount + " Warning(s)", _deactivatedFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Warning = true;
					}
				}

				GUILayout.Space(10);

				if (_filterLogMask.Error)
				{
					if (GUILayout.Button(" " + _drawErrorCount + " Error(s)", _activeErrorFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Error = false;
					}
				}
				else
				{
					if (GUILayout.Button(" " + _drawErrorCount + " Error(s)", _deactivatedFilter, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(100 * _currentResolutionRatio.x)))
					{
						_filterLogMask.Error = true;
					}
				}

				if (GUILayout.RepeatButton("Up",GUI.skin.button, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(50 * _currentResolutionRatio.x)))
				{
					// RepeatButton returns true on every pass while it is held, so the view keeps
					// moving by one line height until release.
					_scrollPosition = new Vector2(0f, _scrollPosition.y - GUI.skin.verticalScrollbarThumb.lineHeight);
				}

				if (GUILayout.RepeatButton("Down", GUI.skin.button, GUILayout.ExpandWidth(false), GUILayout.Height(20 * _currentResolutionRatio.y), GUILayout.Width(50 * _currentResolutionRatio.x)))
				{
					_scrollPosition = new Vector2(0f, _scrollPosition.y + GUI.skin.verticalScrollbarThumb.lineHeight);
				}

				GUILayout.FlexibleSpace();
			}

			IEnumerable<Entry> drawEntries;

			// The counts are recomputed after the filter buttons have drawn their labels, so those
			// labels show the values from the previous pass.
			if (_collapse)
			{
				// Entries are kept by Key, so only the first of several identical logs is shown;
				// three identical "Foo" messages give one row and a message count of 1.
				var collapsedEntries = new CollapsedEntries();
				_drawMessageCount = 0;
				_drawWarningCount = 0;
				_drawErrorCount = 0;
				for (int i = 0; i < _entries.Count; i++)
				{
					var entry = _entries[i];
					// KeyedCollection.Add throws on a duplicate key, so the Contains check must
					// come first.
					if (!collapsedEntries.Contains(entry.Key))
					{
						collapsedEntries.Add(entry);
						switch (entry.Type)
						{
							case LogType.Log:
								_drawMessageCount++;
								break;
							case LogType.Warning:
								_drawWarningCount++;
								break;
							case LogType.Error:
							case LogType.Assert:
							case LogType.Exception:
								_drawErrorCount++;
								break;

						}
					}
				}

				drawEntries = collapsedEntries;
			}
			else
			{
				drawEntries = _entries;
				_drawMessageCount = _messageCount;
				_drawWarningCount = _warningCount;
				_drawErrorCount = _errorCount;
			}
			GUILayout.EndHorizontal();

			// Both scrollbar styles are GUIStyle.none, so no scrollbars are drawn; the toolbar
			// buttons move the view instead.
			_scrollPosition = GUILayout.BeginScrollView(_scrollPosition, false, false, GUIStyle.none, GUIStyle.none);

			GUI.skin.toggle.fontSize = (int)(15 * _currentResolutionRatio.x);

			foreach (var entry in drawEntries)
			{
				// Entries of types the mask does not list pass, because Filter returns true by
				// default.
				if (_filterLogMask.Filter(entry.Type))
				{
					int colorIndex = (int)entry.Type;
					// Any LogType value past the end of TypeColors is drawn white.
					GUI.color = (colorIndex >= TypeColors.Length) ?
						Color.white :
						TypeColors[colorIndex];

					// Expanded is stored on the Entry, so it persists between passes; in collapsed
					// mode the toggle changes the first matching entry.
					entry.Expanded = GUILayout.Toggle(entry.Expanded, entry.LogSpaced, GUILayout.ExpandWidth(false));
					if (entry.Expanded)
					{
						GUILayout.BeginHorizontal();
						GUILayout.Space(20);
						GUILayout.Label(entry.Stacktrace,bigTextStyle);
						GUILayout.EndHorizontal();
					}
				}
			}

			GUILayout.EndScrollView();

			GUILayout.EndVertical();
		}

		private void Clear()
		{
			_entries.Clear();
			_messageCount = 0;
			_warningCount = 0;
			_errorCount = 0;
		}

		private void CaptureLog(string log, string stacktrace, LogType type)
		{
			// Rejected types leave no trace: no entry, no count change and no auto-show.
			if (!_captureLogMask.Filter(type))
			{
				return;
			}

			if (_autoShowOnLogMask.Filter(type))
			{
				_isVisible = true;
			}

			// Entries are added only here and one at a time, so the count never passes MaxEntries
			// and an equality test is enough to detect a full buffer.
			if (_entries.Count == MaxEntries)
			{
				// The type is read before removal so the matching counter can be decremented.
				var removeType = _entries[0].Type;
				_entries.RemoveAt(0);
				switch (removeType)
				{
					case LogType.Log:
						_messageCount--;
						break;
					case LogType.Warning:
						_warningCount--;
						break;
					case LogType.Error:
					case LogType.Assert:
					case LogType.Exception:
						_errorCount--;
						break;

				}
			}

			// Only leading and trailing newlines are removed; inner line breaks stay for the
			// formatting below.
			stacktrace = stacktrace.Trim('\n');

			// Type, text and stack trace together form the key, so the same text logged from two
			// places or at two levels is not collapsed. Example: a Log of "Hi" gives "3:Hi\n"
			// followed by the trace.
			var key = string.Format("{0}:{1}\n{2}", (int)type, log, stacktrace);
			// Indents every line of the message by one space for the list row.
			var logSpaced = ' ' + log.Replace("\n", "\n ");
			var stacktraceTabbed = '\t' + stacktrace.Replace("\n", "\n\t");

			var entry = new Entry
			            	{
			            		Key = key,
			            		Log = log,
			            		LogSpaced = logSpaced,
			            		Stacktrace = stacktrace,
			            		StacktraceTabed = stacktraceTabbed,
			            		Type = type,
			            		Expanded = false,
			            	};
			_entries.Add(entry);

			switch (type)
			{
				case LogType.Log:
					_messageCount++;
					break;
				case LogType.Warning:
					_warningCount++;
					break;
				case LogType.Error:
				case LogType.Assert:
				case LogType.Exception:
					_errorCount++;
					break;

			}

			if (_autoScroll)
			{
				// A value larger than any content height, which the scroll view clamps to its end
				// on the next layout, so the view jumps to the newest entry.
				_scrollPosition.y = float.MaxValue;
			}
		}


		private void HideDebug()
		{
			_isVisible = false;
		}
		private void ShowDebug()
		{
			_isVisible = true;
		}

		private void ScrollToBottom()
		{
			_scrollPosition.y = float.MaxValue;
		}

		/// <summary>
		/// Ratio of the current screen to the reference resolution, for example 2560x1600 gives (2,
		/// 2).
		/// </summary>
		private void CalculateCurrentResRation()
		{
			_currentResolutionRatio = new Vector2(Screen.width/_defaultResolution.x, Screen.height/_defaultResolution.y);
		}

		/// <summary>
		/// Rebuilt on every visible pass from the current skin button, so the styles follow
		/// resolution changes; only some of them set a scaled font size.
		/// </summary>
		private void SetupGUIStyles()
		{
			_activeButton = new GUIStyle(GUI.skin.button);
			_activeButton.fontSize = (int)(15 * _currentResolutionRatio.x);
			_activeButton.normal.textColor = Color.green;
			_activeButton.active.textColor = Color.green;
			_activeButton.focused.textColor = Color.green;
			_activeButton.hover.textColor = Color.green;

			_notActiveButton = new GUIStyle(GUI.skin.button);
			_notActiveButton.fontSize = (int)(15 * _currentResolutionRatio.x);
			_notActiveButton.normal.textColor = Color.red;
			_notActiveButton.active.textColor = Color.red;
			_notActiveButton.focused.textColor = Color.red;
			_notActiveButton.hover.textColor = Color.red;

			_deactivatedFilter = new GUIStyle(GUI.skin.button);
			_deactivatedFilter.normal.textColor = Color.grey;
			_deactivatedFilter.active.textColor = Color.grey;
			_deactivatedFilter.focused.textColor = Color.grey;
			_deactivatedFilter.hover.textColor = Color.grey;

			_activeDebugFilter = new GUIStyle(GUI.skin.button);
			_activeDebugFilter.normal.textColor = Color.white;
			_activeDebugFilter.active.textColor = Color.white;
			_activeDebugFilter.focused.textColor = Color.white;
			_activeDebugFilter.hover.textColor = Color.white;

			_activeErrorFilter = new GUIStyle(GUI.skin.button);
			_activeErrorFilter.normal.textColor = Color.red;
			_activeErrorFilter.active.textColor = Color.red;
			_activeErrorFilter.focused.textColor = Color.red;
			_activeErrorFilter.hover.textColor = Color.red;

			_activeWarningFilter = new GUIStyle(GUI.skin.button);
			_activeWarningFilter.fontSize = (int)(15 * _currentResolutionRatio.x);
			_activeWarningFilter.normal.textColor = Color.yellow;
			_activeWarningFilter.active.textColor = Color.yellow;
			_activeWarningFilter.focused.textColor = Color.yellow;
			_activeWarningFilter.hover.textColor = Color.yellow;
		}

		/// <summary>
		/// Text size from the skin's button style plus 20 pixels scaled by the horizontal ratio;
		/// only x is padded.
		/// </summary>
		private Vector2 GetButtonSize(string text)
		{
			var size = GUI.skin.button.CalcSize(new GUIContent(text));
			size.x += 20*_currentResolutionRatio.x;
			return size;
		}

		/// <summary>
		/// One flag per log group: Assert and Exception share the Error flag, and any other type
		/// passes.
		/// </summary>
		[Serializable]
		private class LogMask
		{
			public bool Message;
			public bool Warning;
			public bool Error;

			public bool Filter(LogType type)
			{
				switch (type)
				{
					case LogType.Log:
						return Message;
					case LogType.Warning:
						return Warning;
					case LogType.Error:
					case LogType.Assert:
					case LogType.Exception:
						return Error;
					default:
						return true;
				}
			}
		}
		
		/// <summary>
		/// Keyed by Entry.Key so that DrawGUI can test for a repeated log in constant time while
		/// keeping first-seen order.
		/// </summary>
		private class CollapsedEntries : KeyedCollection<string, Entry>
		{
			protected override string GetKeyForItem(Entry entry)
			{
				return entry.Key;
			}
		}

		/// <summary>
		/// Built once per captured log by CaptureLog; the text fields are precomputed so the draw
		/// loop does no string work.
		/// </summary>
		private class Entry
		{
			public string Key;
			public string Log;
			public string LogSpaced;
			public string Stacktrace;
			public string StacktraceTabed;
			public LogType Type;
			public bool Expanded;
		}
	}
}
