/*
 * Builds the boost lookup table at setup. It creates and initializes a boost entity, then maps
 * boost types to BoostInfo records, each pairing a required selection count with three signals for
 * activation, input and acceptance. Last, it zeroes the free amount of every boost the user holds.
 * The table and the entity live on the injected boost, so code holding that object can look up by
 * type how many selections to collect and which signal to dispatch at each stage. Many types share
 * one signal set, so a dispatch through a shared signal does not by itself identify which type it
 * came from.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A StrangeIoC command whose work is all in Execute; the injected properties must be filled
    /// before it runs, since none of them is checked for null.
    /// </summary>
    public class InitBoostInfo : Command
    {
        /// <summary>
        /// Shared boost model that receives both the new entity and the table. Each Execute
        /// replaces both, dropping the reference to the earlier entity without destroying it here.
        /// </summary>
        [Inject]
        public IBoost boost { get; set; }

		/// <summary>
		/// Entity source; CreateEntity is called once per Execute.
		/// </summary>
		[Inject]
		public IEntityCache cache { get; set; }

        /// <summary>
        /// The injected signals fill BoostInfo slots, so each must derive from Signal or
        /// Signal&lt;int&gt; to match the slot it is assigned to, or the initializer would not
        /// compile.
        /// </summary>
        [Inject]
        public ActivateTileClearBoostSignal activateTileClearBoost { get; set; }

        /// <summary>
        /// Assigned to a handleInput slot, so its type is a Signal&lt;int&gt; and each dispatch
        /// carries one int.
        /// </summary>
        [Inject]
        public HandleTileClearBoostSignal handleTileClearBoost { get; set; }

        [Inject]
        public AcceptTileClearBoostSignal acceptTileClearBoost { get; set; }

        /// <summary>
        /// This set is used only by the ITEM_SWAP entry, the one entry whose requiredSelections is
        /// 2.
        /// </summary>
        [Inject]
        public ActivateItemSwapBoostSignal activateItemSwapBoost { get; set; }

        [Inject]
        public HandleItemSwapBoostSignal handleItemSwapBoost { get; set; }

        [Inject]
        public AcceptItemSwapBoostSignal acceptItemSwapBoost { get; set; }

        /// <summary>
        /// The hailstorm input and accept signals are used only by HAILSTORM. Its activation slot
        /// takes activateBoostWithoutInput instead of a signal of its own, which fits its
        /// requiredSelections of 0.
        /// </summary>
        [Inject]
        public HandleHailstormBoostSignal handleHailstormBoost { get; set; }

        [Inject]
        public AcceptHailstormBoostSignal acceptHailstormBoost { get; set; }

        /// <summary>
        /// Used only by the HAILSTORM entry; the companion-type entries with zero selections keep
        /// the companion activation signal instead.
        /// </summary>
        [Inject]
        public ActivateBoostWithoutInputSignal activateBoostWithoutInput { get; set; }

        /// <summary>
        /// Initializes the freshly created boost entity before the table is built.
        /// </summary>
        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

        /// <summary>
        /// This trio is shared by every entry after HAILSTORM, so those boosts dispatch through the
        /// same three signal instances whatever their key, and a listener added to one of them
        /// hears all of those types.
        /// </summary>
        [Inject]
        public ActivateBoostCompanionTypeSignal activateCompanionTypeBoost    { get; set; }

        [Inject]
        public HandleCompanionTypeBoostSignal handleCompanionTypeBoost    { get; set; }

        [Inject]
        public AcceptCompanionTypeBoostSignal acceptCompanionTypeBoost    { get; set; }

        /// <summary>
        /// Source of the per-user boost records whose freeAmount is reset at the end of Execute.
        /// </summary>
        [Inject]
        public IUser user { get; set; }

		/// <summary>
		/// Order matters here. The entity is created before the factory initializes it, and the
		/// table is assigned before the free amounts are cleared. If a key appeared twice in the
		/// initializer, Add would throw ArgumentException: boost.info would not be assigned, the
		/// free amounts would not be reset, and boost.item would already hold the new entity.
		/// </summary>
		public override void Execute()
		{
			// Created first because InitBoostItem works on an existing entity passed to it.
			boost.item = cache.CreateEntity();
			itemFactory.InitBoostItem(boost.item);

			// NO_BOOST gets three new local signals. Nothing outside the table holds them, so a
			// listener can reach them only through boost.info[BoostType.NO_BOOST].
			var ActivationSignal = new Signal();
            // A Signal<int> to fit the handleInput slot, even though NO_BOOST requires zero
            // selections.
            var ActivatedSignal = new Signal<int>();
            // A separate instance from ActivationSignal, so activating NO_BOOST and accepting it
            // stay distinct signals even though both take no arguments.
            var AcceptActionSignal = new Signal();

            // A Dictionary collection initializer, where each entry becomes an Add call, so keys
            // must be distinct. Entries fall into groups: NO_BOOST with the local signals;
            // SINGLE_TILE_CLEAR (1 selection) and ITEM_SWAP (2) with their own sets; HAILSTORM (0)
            // with the no-input activation; and every entry after it sharing the companion-type
            // trio with a requiredSelections of 1 or 0. For example,
            // boost.info[BoostType.ITEM_SWAP].requiredSelections is 2 and its handleInput is
            // handleItemSwapBoost. An indexer lookup for a BoostType value that has no entry here
            // throws KeyNotFoundException.
            boost.info = new Dictionary<BoostType, BoostInfo>
            {
                {
                    BoostType.NO_BOOST,
                    new BoostInfo
                    {
                        requiredSelections  = 0,
                        handleActivation    = ActivationSignal,
                        acceptAction        = AcceptActionSignal,
                        handleInput         = ActivatedSignal
                    }
                },
                {
                    BoostType.SINGLE_TILE_CLEAR,     
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateTileClearBoost,
                        handleInput         = handleTileClearBoost,
                        acceptAction        = acceptTileClearBoost,
                    }
                },
                {
                    BoostType.ITEM_SWAP,             
                    new BoostInfo
                    {
                        requiredSelections  = 2,
                        handleActivation    = activateItemSwapBoost,
                        handleInput         = handleItemSwapBoost,
                        acceptAction        = acceptItemSwapBoost,
                    }    
                },
                {
                    BoostType.HAILSTORM,             
                    new BoostInfo
                    {
                        requiredSelections  = 0,
                        handleActivation    = activateBoostWithoutInput,
                        handleInput         = handleHailstormBoost,
                        acceptAction        = acceptHailstormBoost,
                    }    
                },
                {
                    BoostType.MARTHA,
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.DOTTIE,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.RENATE,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.HEZ,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.FRIDA,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.LOLA,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.RHINO,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.MR_BOOM,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.SNOOZY,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.PANDA,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.KNIGHT,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.QUEEN,
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }
                },
				{
					BoostType.U,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
                {
                    BoostType.M,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.N,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.H,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
				{
					BoostType.Z,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.AA,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.AB,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.AD,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.AC,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.GEORG,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.OCTI,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.JACK,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.F,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.R,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.T2,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.X2,             
					new BoostInfo
					{
						requiredSelections  = 1,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
                {
                    BoostType.KING,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.PRINCESS,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
                {
                    BoostType.PRINCE,             
                    new BoostInfo
                    {
                        requiredSelections  = 1,
                        handleActivation    = activateCompanionTypeBoost,
                        handleInput         = handleCompanionTypeBoost,
                        acceptAction        = acceptCompanionTypeBoost,
                    }    
                },
				{
					BoostType.A,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.T,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.L,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.O,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
				{
					BoostType.W,             
					new BoostInfo
					{
						requiredSelections  = 0,
						handleActivation    = activateCompanionTypeBoost,
						handleInput         = handleCompanionTypeBoost,
						acceptAction        = acceptCompanionTypeBoost,
					}    
				},
            };
				
			// Runs after the table is built and sets freeAmount to zero on every boost in
			// user.boosts, whatever it held before. Only a property of each element changes, not
			// the collection, so iterating Values while assigning does not invalidate the
			// enumerator.
			foreach(var current in user.boosts.Values)
			{
				current.freeAmount = 0;
			}
        }
		
    }

    /// <summary>
    /// Plain record of one boost type's selection count and signal slots. It holds references, so
    /// entries built from the same injected signals share those instances instead of getting copies
    /// of them.
    /// </summary>
    public class BoostInfo
    {
        /// <summary>
        /// The number of selections the entry declares; the table above uses only 0, 1 and 2.
        /// </summary>
        public int          requiredSelections  { get; set; }
        /// <summary>
        /// Dispatched with no arguments; several types can point at one instance here.
        /// </summary>
        public Signal               handleActivation    { get; set; }
        /// <summary>
        /// A Signal&lt;int&gt;, so each input dispatch carries one int.
        /// </summary>
        public Signal<int>  handleInput         { get; set; }
        /// <summary>
        /// A no-argument signal, kept apart from handleActivation in every entry of the table
        /// above.
        /// </summary>
        public Signal               acceptAction        { get; set; }
    }
}
