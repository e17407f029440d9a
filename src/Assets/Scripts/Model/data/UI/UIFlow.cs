/*
 * Models screen navigation as a string where ">" separates stack levels and "|" separates screens
 * shown together at one level, so "a>b|c" means a is in the background while b and c are visible.
 * Add loads screens and transitions from config JSON. GetEventFinalState picks the first
 * transition that matches the event and the current stack, then expands its special tokens into a
 * new stack string. It returns that string and does not apply it. Assigning screenStack rebuilds
 * the visible and background lists and appends the stack to a history capped at 50 entries, which
 * PopHistory walks back through.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class UIFlow : IUpdateable, IUIFlow
	{
		public const string SCREEN_STACK_SEPARATOR		= ">";
		public const string VISIBLE_SCREENS_SEPARATOR	= "|";
		public enum ViewState
		{
			Undefined,
			Hidden,
			Visible,
			Background,
			AnimatingOut
		}
		
		/// <summary>
		/// Raw stack string; write it through the screenStack property so the derived lists and
		/// history stay in step with it.
		/// </summary>
		private string _screenStack;
		private List<string> _visibleScreens;
		private List<string> _backgroundScreens;
		private List<string> _screenStackHistory;
		/// <summary>
		/// Once the history exceeds this size, the oldest entries are removed first.
		/// </summary>
		private const uint SCREEN_STACK_HISTORY_MAX_SIZE = 50;

		private const string CONFIG_KEY_SCREENS			= "screens";
		private const string CONFIG_KEY_ID				= "id";
		private const string CONFIG_KEY_TRANSITIONS		= "transitions";
		private const string CONFIG_KEY_DEFAULT_FINAL_STATE = "defaultFinalState";
		
		public IDictionary<string, UIScreen> screens { get; private set; }
		public IList<UITransition> transitions { get; private set; }
		public string defaultFinalState { get; private set; }
		public string screenStack
		{
			get { return _screenStack; }
			// Every assignment, even of the same value, rebuilds both screen lists and adds one
			// history entry.
			set
			{
				_screenStack = value;
				UpdateScreenStackData();
			}
		}
		public IUIRootView[] uiRootViews { get; set; }
		
		public List<string> screenStackHistory { get { return _screenStackHistory; } }
		public bool autoTransitionsEnabled { get; set; }
		
		public UIFlow()
		{
			_visibleScreens = new List<string>();
			_backgroundScreens = new List<string>();
			screens = new Dictionary<string, UIScreen>();
			transitions = new List<UITransition>();
			_screenStack = string.Empty;
			_screenStackHistory = new List<string>();
			defaultFinalState = string.Empty;
			autoTransitionsEnabled = true;
		}
		
		/// <summary>
		/// Clears before adding; calling Add alone appends, and Dictionary.Add throws on a screen
		/// id that is already present.
		/// </summary>
		public void Update (JSONNode data)
		{
			screens.Clear ();
			transitions.Clear ();
			Add (data);
		}
		
		public void Add (JSONNode data)
		{
			// 1. update screens from array
			JSONArray screensData = data.GetCollection (CONFIG_KEY_SCREENS);
			foreach (JSONNode dt in screensData)
			{
				UIScreen screen = new UIScreen();
				screen.Update (dt);
				screens.Add(dt.GetString(CONFIG_KEY_ID), screen);
			}
			
			// 2. update transitions
			JSONArray transitionsData = data.GetCollection (CONFIG_KEY_TRANSITIONS);
			foreach (JSONNode dt in transitionsData)
			{
				UITransition t = new UITransition ();
				t.Update (dt);
				transitions.Add (t);
			}
			
			// 3. get default transition
			defaultFinalState = data.GetString (CONFIG_KEY_DEFAULT_FINAL_STATE, string.Empty);
		}
		
		/// <summary>
		/// Scans in dictionary enumeration order and returns the key of the first screen with this
		/// prefab, or an empty string if none matches.
		/// </summary>
		public string GetScreenId (string prefabId)
		{
			string screenId = string.Empty;
			
			foreach (KeyValuePair<string, UIScreen> keyValuePair in screens)
			{
				if (keyValuePair.Value.prefabId == prefabId)
				{
					screenId = keyValuePair.Key;
					break;
				}
			}
			return screenId;
		}
		
		/// <summary>
		/// Returns null when no transition matches. "-" pops a level, any "&lt;" steps back through
		/// history and any "~" hides the last screen. Values longer than one character that start
		/// with "|", "#" or "=" are rewritten. Any other value is returned unchanged as a literal
		/// stack.
		/// </summary>
		public string GetEventFinalState (string eventId)
		{
			string finalState = null;
			
			// 1. get final state from transitions
			finalState = GetFinalScreenFromTransitions (eventId);
			
			// 2. resolve special cases (pop screen, history, hide screen or push redirection)
			if (finalState == null)
			{
				return finalState;
			}
			
			// 2.1. pop screen
			if (finalState == "-")
			{
				finalState = PopScreen ();
			}
			// 2.2. history
			else if (finalState.Contains ("<"))
			{
				finalState = PopHistory (finalState);
			}
			// 2.3. hide screen
			else if (finalState.Contains("~"))
			{
				finalState = HideLastScreen();
			}
			// 2.4. push redirections (special cases)
			else if (finalState.Length > 1)
			{
				// pushes a screen in current visible stack level
				if (finalState[0] == '|')
				{
					// Example: stack "a>b" with target "|c" gives "a>b|c".
					finalState = screenStack + VISIBLE_SCREENS_SEPARATOR + finalState.Substring(1);
				}
				// hides visible screen and pushes another in his place
				else if (finalState[0] == '#')
				{
					// Example: stack "a>b|c" with target "#d" hides c, giving "a>b", then appends
					// to give "a>b|d".
					finalState = HideLastScreen() + VISIBLE_SCREENS_SEPARATOR + finalState.Substring(1);
				}
				// replace current stack definition (substitutes last)
				else if (finalState[0] == '=')
				{
					// Example: stack "a>b|c" with target "=d" splits into ["a","b|c"] and replaces
					// the last level, giving "a>d".
					string[] stackSplit = screenStack.Split (SCREEN_STACK_SEPARATOR [0]);
					if (stackSplit.Length > 0)
					{
						stackSplit [stackSplit.Length - 1] = finalState.Substring(1);
						finalState = string.Join (SCREEN_STACK_SEPARATOR, stackSplit);
					}
				}
			}
			
			return finalState;
		}
		
		/// <summary>
		/// Visible takes precedence over Background, and a screen found in neither list is Hidden,
		/// so this returns neither Undefined nor AnimatingOut.
		/// </summary>
		public ViewState GetViewState (string screenId)
		{
			ViewState result = ViewState.Undefined;
			// 1. find into visible screens
			if (_visibleScreens.Contains(screenId))
			{
				result = ViewState.Visible;
			}
			// 2. find into background screens
			else if (_backgroundScreens.Contains(screenId))
			{
				result = ViewState.Background;
			}
			// 3. is hidden
			else
			{
				result = ViewState.Hidden;
			}
		
			return result;
		}
		
		/// <summary>
		/// Returns the first root view whose rootType equals type, or null when uiRootViews is
		/// unset or has no match.
		/// </summary>
		public IUIRootView GetRootView (UIScreenTypeId type)
		{
			IUIRootView result = null;
			if (uiRootViews != null)
			{
				foreach (IUIRootView rootView in uiRootViews)
				{
					if (rootView.rootType == type)
					{
						result = rootView;
						break;
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Every "&gt;" segment except the last is background and the last segment is visible, with
		/// each split further on "|". Example: "a|b&gt;c&gt;d|e" gives background a, b, c and
		/// visible d, e. An empty stack yields one empty-string visible entry.
		/// </summary>
		private void UpdateScreenStackData()
		{
			_backgroundScreens.Clear();
			_visibleScreens.Clear();
			
			string[] splitStack = _screenStack.Split (UIFlow.SCREEN_STACK_SEPARATOR [0]);

			for (int i = 0, iMax = splitStack.Length - 1; i < iMax; i++)
			{
				string backId = splitStack [i];
				if (backId.Contains (UIFlow.VISIBLE_SCREENS_SEPARATOR))
				{
					string[] multipleBack = backId.Split (UIFlow.VISIBLE_SCREENS_SEPARATOR [0]);
					foreach (string backIdElement in multipleBack)
					{
						_backgroundScreens.Add (backIdElement);
					}
				}
				else
				{
					_backgroundScreens.Add (backId);
				}
			}
			
			string[] visibleScreensSplit = splitStack [splitStack.Length - 1].Split (UIFlow.VISIBLE_SCREENS_SEPARATOR [0]);
			for (int i = 0, iMax = visibleScreensSplit.Length; i < iMax; i++)
			{
				_visibleScreens.Add (visibleScreensSplit [i]);
			}
			
			
			// add to history if needed
			_screenStackHistory.Add(_screenStack);
			while (_screenStackHistory.Count > UIFlow.SCREEN_STACK_HISTORY_MAX_SIZE)
			{
				_screenStackHistory.RemoveAt(0);
			}
		}
		
		/// <summary>
		/// List order decides ties, so an earlier matching transition in the config hides any later
		/// one.
		/// </summary>
		private string GetFinalScreenFromTransitions (string eventId)
		{
			string finalState = null;
			
			foreach (UITransition t in transitions)
			{
				if (t.eventId == eventId && StackMatches (t))
				{
					finalState = t.to;
					break;
				}
			}
			
			return finalState;
		}
		
		/// <summary>
		/// A bare "*" matches any stack, and otherwise an exact string match is tried first.
		/// </summary>
		private bool StackMatches (UITransition transition)
		{
			bool match = transition.from == "*";
			match = match || (transition.from == screenStack);

			if (!match && transition.from.Contains("*"))
			{
				// Each "*" becomes \w* and "|" is escaped. The pattern is unanchored, so "a>*"
				// matches "a>b" and also "x>a>b".
				string transitionRegex = transition.from.Replace("*", "\\w*").Replace("|", "\\|");
				match = System.Text.RegularExpressions.Regex.IsMatch(screenStack, transitionRegex);
			}
			return match;
		}

		/// <summary>
		/// Cuts at whichever separator occurs last. "a&gt;b|c" gives "a&gt;b", "a&gt;b" gives "a",
		/// and a single screen gives an empty string.
		/// </summary>
		private string HideLastScreen ()
		{
			string result = string.Empty;
			int cut = Math.Max(screenStack.LastIndexOf(UIFlow.VISIBLE_SCREENS_SEPARATOR [0]), screenStack.LastIndexOf(UIFlow.SCREEN_STACK_SEPARATOR [0]));
			if (cut >= 0)
			{
				result = screenStack.Substring(0, cut);
			}

			return result;
		}

		/// <summary>
		/// Drops the last "&gt;" level entirely. "a&gt;b|c" gives "a", and a single-level stack
		/// gives an empty string.
		/// </summary>
		private string PopScreen ()
		{
			string result = string.Empty;
			string[] screenStackSplit = screenStack.Split(UIFlow.SCREEN_STACK_SEPARATOR [0]);
			string iSeparator = string.Empty;
			for (int i = 0, iMax = screenStackSplit.Length-1; i < iMax; i++)
			{
				result = result + iSeparator + screenStackSplit[i];
				iSeparator = SCREEN_STACK_SEPARATOR;
			}

			return result;
		}

		/// <summary>
		/// Each "&lt;" in the target counts as one step back. Steps never remove the last remaining
		/// entry. The entry then on top is returned and removed.
		/// </summary>
		private string PopHistory (string targetState)
		{
			string finalState = defaultFinalState;
			if (_screenStackHistory.Count > 0)
			{
				int popTimes = targetState.Split('<').Length - 1;
				for (int i = 0; i < popTimes && _screenStackHistory.Count > 1; i++)
				{
					_screenStackHistory.RemoveAt(_screenStackHistory.Count - 1);
				}
				// Example: history [x,y,z] with current z and target "<" removes z, returns y and
				// leaves [x]; assigning y to screenStack re-adds it.
				finalState = _screenStackHistory [_screenStackHistory.Count - 1];
				_screenStackHistory.RemoveAt(_screenStackHistory.Count - 1);
			}

			return finalState;
		}
	}
}
