/*
 * Describes one tutorial step loaded from JSON: text key, board layout rows, refill colour rows,
 * UI flags, arrow, companion settings, highlight targets, helping-hand points and disabled items.
 * Update fills everything and rebuilds the two owned lists in place. GetItemType reads a board
 * cell from the types rows. GetRefillColor hands out refill colours column by column, walking the
 * refill rows from last to first with a per-column counter that Reset clears. Vector2<T> is the
 * mutable pair used for helping-hand points.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    public class TutorialStep : IUpdateable
    {
        private const string SHOW_COMPANION_BAR = "showCompanionBar";
        private const string SHOW_BOOST_BAR = "showBoostBar";
        private const string SHOW_ARROW = "showArrow";
        private const string ARROW_POSITION = "arrowPosition";
        private const string COMPANION_CHARGE = "companionCharge";
        private const string COMPANION_POSITION = "companionPosition";
        private const string TRACK_ID = "trackId";
        private const string TRACK_NAME = "trackName";
        private const string DISABLED_ITEMS = "disabledItems";

        /// <summary>
        /// Per-column count of refill colours already handed out; GetRefillColor grows it on demand
        /// and Reset empties it.
        /// </summary>
        private IList<int> _refillCounter = new List<int>();

        /// <summary>
        /// Creates the two lists that Update later clears and refills, so they exist before the
        /// first Update.
        /// </summary>
        public TutorialStep()
        {
            this.helpingHand = new List<Vector2<int>>();

            this.disabledItems = new List<string>();
            this.trackId = -1;
        }



        public string textKey
        {
            get;
            set;
        }

        /// <summary>
        /// Only settable from outside; GetItemType and GetRefillColor read them.
        /// </summary>
        public IList<JSONNode> types { private get; set; }
        public IList<JSONNode> refillColors { private get; set; }

        public bool touchToContinue
        {
            get;
            private set;
        }

        public bool showCompanionBar
        {
            get;
            private set;
        }

        public bool showBoostBar
        {
            get;
            private set;
        }

        public bool showArrow
        {
            get;
            private set;
        }

        public ArrowPostion arrowPosition
        {
            get;
            private set;
        }

        public float companionCharge
        {
            get;
            private set;
        }

        public IList<Vector2<int>> helpingHand
        {
            get;
            set;
        }

        public int trackId
        {
            get;
            set;
        }

        public string trackName
        {
            get;
            set;
        }
        public CharacterPosition companionPosition
        {
            get;
            set;
        }
		public int companionSwapColor
		{
			get;
			set;
		}

        public CharacterState characterState
        {
            get;
            set;
        }

        public List<string> disabledItems
        {
            get;
            set;
        }

        public string highlightButton
        {
            get;
            set;
        }

        public string highlightPanel
        {
            get;
            set;
        }

        public string specialMethod
        {
            get;
            set;
        }

        public int handIndex
        {
            get;
            set;
        }

        public float delay
        {
            get;
            set;
        }

        public bool transparent
        {
            get;
            set;
        }

        public void Reset()
        {
            _refillCounter.Clear();
        }
        /// <summary>
        /// Missing keys fall back to these defaults: boost bar shown, arrow None, companion at
        /// bottom, swap colour -1, character state idle_75, hand index 1. Enum strings go through
        /// EnumUtils.ParseEnum.
        /// </summary>
        public void Update(JSONNode data)
        {
            textKey = data.GetString("text");
            types = data.GetCollection("types");
            refillColors = data.GetCollection("refill");
            touchToContinue = data.GetBoolean("touchToContinue");
            showCompanionBar = data.GetBoolean(SHOW_COMPANION_BAR);
            showBoostBar = data.GetBoolean(SHOW_BOOST_BAR, true);
            showArrow = data.GetBoolean(SHOW_ARROW);
            arrowPosition = data.HasKey(ARROW_POSITION) ? EnumUtils.ParseEnum<ArrowPostion>(data.GetString(ARROW_POSITION)) : ArrowPostion.None;
            companionCharge = data.GetFloat(COMPANION_CHARGE);
            // Charges above 0.01 get 0.01 added, so 0.5 becomes 0.51, while 0 or exactly 0.01
            // stays as read.
            if(companionCharge > 0.01f)
                companionCharge += 0.01f;
            companionPosition = data.HasKey(COMPANION_POSITION) ? EnumUtils.ParseEnum<CharacterPosition>(data.GetString(COMPANION_POSITION)) : CharacterPosition.bottom;
			companionSwapColor = data.GetInt("companionSwapColor",-1);
            characterState = data.HasKey("characterState") ? EnumUtils.ParseEnum<CharacterState>(data.GetString("characterState")) : CharacterState.idle_75;
                
            highlightButton = data.GetString("highlightButton");
            highlightPanel = data.GetString("highlightPanel");
            this.delay = data.GetFloat("delay");
            specialMethod = data.GetString("specialMethod");
            handIndex = data.GetInt("handIndex", 1);
            this.transparent = data.GetBoolean("transparent");

            // Cleared first so a reused step keeps no points from its previous data; a missing
            // array leaves the list empty.
            helpingHand.Clear();

            JSONArray helpingHandData = data.GetCollection("helpingHand");
            if(helpingHandData != null)
            {
                for(int i = 0, size = helpingHandData.Count; i < size; i++)
                {

                    JSONNode node = helpingHandData[i];

                    Vector2<int> v = new Vector2<int>();
                    v.x = node.GetInt("x");
                    v.y = node.GetInt("y");
                    this.helpingHand.Add(v);              
                }
            }

            // Replaces the constructor's -1 with whatever GetInt returns for this key.
            this.trackId = data.GetInt(TRACK_ID);
            this.trackName = data.GetString(TRACK_NAME);

            // Uses the same clear-and-refill as helpingHand, taking each array element as a
            // string.
            disabledItems.Clear();
            JSONArray disabledItemsData = data.GetCollection(DISABLED_ITEMS);
            if(disabledItemsData != null)
            {
                foreach(JSONNode d in disabledItemsData)
                {
                    disabledItems.Add(d.AsString());
                }
            }

        }

        /// <summary>
        /// Row y of types is a string with one character per column, and the method returns the
        /// character at x. For example, types[1] = "ab" gives "b" for (1, 1). An out-of-range x or
        /// y throws.
        /// </summary>
        public string GetItemType(int x, int y)
        {
            string types = this.types[y].AsString();
            return types.Substring(x, 1);
        }

        /// <summary>
        /// Each call for column x takes the next refill row, moving upward from the last one, and
        /// returns that row's character at x, or null for "-". With three rows the first call reads
        /// row 2, then row 1, then row 0. The fourth call gives null because the index falls to -1.
        /// </summary>
        public string GetRefillColor(int x, int ydd)
        {
            string colorType = null;
  
            // Pads the counter list with zeros so that index x exists.
            for(int i = _refillCounter.Count; i <= x; i++)
            {
                _refillCounter.Add(0);
            }
  
            int refillIndex = ++_refillCounter[x];

            int index = this.refillColors.Count - refillIndex;
            if(index > -1 && this.refillColors.Count > 0 && index < this.refillColors.Count)
            {
                // Any failure reading the row or its character, such as a row shorter than x + 1,
                // returns null instead of throwing.
                try
                {
                    String color = this.refillColors[index].AsString();

                    colorType = color.Substring(x, 1);

                    colorType = colorType != "-" ? colorType : null;
                }
                catch(Exception)
                {
                    return null;
                }
            }

            return colorType;
        }
    }
}

namespace Alsanor.Utils.Math
{
    public class Vector2<T>
    {
        public T x { get; set; }
        public T y { get; set; }
    }
}
