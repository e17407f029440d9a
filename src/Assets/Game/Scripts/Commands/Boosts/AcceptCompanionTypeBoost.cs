/*
 * Carries out the boosts whose type is read from the injected boost at run time, so one command
 * covers many boost types. ProcessBoost maps the boost type to its own signal and passes the first
 * selected board index, except for the companion charge, which takes no index. The actual board
 * changes happen in whatever listens to those signals. The return value, which tells AcceptBoost
 * whether to charge the use, is true for ChangeAllColor, is whatever the InstaBomb handler writes
 * into the shared ReturnValue, and is false for every other case. After the base bookkeeping, the
 * game moves to the HandleItems phase rather than the boost animation phase.
 */
using System;
using System.Collections.Generic;
using Alsanor.Utils;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AcceptCompanionTypeBoost : AcceptBoost
	{
		private const int HIT_COUNT = 3;

		private List<int> _hitableIndices = new List<int>();
		private List<int> _lowPriorityHitableIndices = new List<int>();

		[Inject]
		public IObjectives objectives { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public HitAllLayersSignal hitAllLayers { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal {get;set;}

		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal {get;set;}

		[Inject]
		public HitBossSignal hitBoss {get;set;}

		[Inject]
		public BoostActivateBombSignal boostAcitvateBomb{get;set;}

		[Inject]
		public BoostDissolveDirtSignal boostDissolveDirt{get;set;}

		[Inject]
		public BoostDissolveViralSignal boostDissolveViral{get;set;}

		[Inject]
		public BoostActivateCannonSignal boostActivateCannon{get;set;}

		[Inject]
		public BoostDissolveCageSignal boostDissolveCage{get;set;}

		[Inject]
		public BoostActivateAllBombSignal boostActivteAllBomb{get;set;}

		[Inject]
		public BoostChangeAllColorSignal boostChangeAllColor{get;set;}

		[Inject]
		public BoostChangeColorSignal boostChangeColor{get;set;}

		[Inject]
		public BoostInstaBombSignal boostInstaBomb{get;set;}

		[Inject]
		public BoostReplaceBombSignal boostReplaceBobm{get;set;}

		[Inject]
		public BoostReplaceBombRSSignal boostReplaceBombRS{get;set;}

		[Inject]
		public BoostActivateDoubleBombSignal boostActivateDoubleBomb{get;set;}

		[Inject]
		public BoostReplaceDoubleBombSignal boostReplaceDoubleBomb{get;set;}

		[Inject]
		public BoostActivateCrossLineSignal boostActivateCrossLine{get;set;}

		[Inject]
		public BoostReplaceCrossLineSignal boostReplaceCrossLine{get;set;}

		[Inject]
		public BoostActivateLineSignal boostActivateLine{get;set;}

		[Inject]
		public BoostReplaceLineSignal boostReplaceLine{get;set;}

		[Inject]
		public BoostReplaceLineSSignal boostReplaceLineS3{get;set;}

		[Inject]
		public BoostReplaceLineRSSignal boostReplaceLineRS{get;set;}

		[Inject]
		public BoostReplaceTriLineSignal boostReplaceTriLine{get;set;}

		[Inject]
		public BoostReplaceRainBombSignal boostReplaceRainBomb{get;set;}

		[Inject]
		public BoostReplaceRainBombRSignal boostReplaceRainBombR{get;set;}

		[Inject]
		public BoostReplaceClimberSignal boostReplaceClibmer{get;set;}

		[Inject]
		public BoostActivateCannonRSignal boostActivateCannon_R{get;set;}

		[Inject]
		public BoostActivateForceBombSignal boostActivateForceBomb{get;set;}

		[Inject]
		public BoostActivateForceRowBulletSignal boostActivateForceRowBullet{get;set;}

		[Inject]
		public BoostActivateBombClassicSignal boostBombClassic{get;set;}

		[Inject]
		public BoostActivateStarDroidSignal boostActivateStarDroid{get;set;}

		[Inject]
		public BoostActivateColorCollectSignal boostActivateColorClollect{get;set;}

		[Inject]
		public BoostActivateMagnetoSignal boostActivateMagneto{get;set;}

		[Inject]
		public BoostActivateColumnBursterSignal boostActivateColumBuster{get;set;}

		[Inject]
		public BoostActivateRowBursterSignal boostActivateRowBurster{get;set;}

		[Inject]
		public BoostActivateColorLimiterSignal boostActivateColorLimiter{get;set;}

		[Inject]
		public BoostActivateMatchoSignal boostActivateMatcho{get;set;}

		[Inject]
		public BoostActivateSnakeSignal boostActivateSnake{get;set;}

		[Inject]
		public BoostCompanionChargeSignal boostActivateCompanionCharge{get;set;}

		/// <summary>
		/// Taken from the injected boost, so statistics are keyed by the same type that selects the
		/// switch case and the user's stock entry.
		/// </summary>
		protected override BoostType boostType {get {return boost.type;}}

		protected override bool ProcessBoost()
		{
			var boost_type = boost.type;
			// Only the first selection is used; every handler below except CompanionCharge
			// receives this same index.
			int index = boost.GetSelectionAt(0);
			// Starts at false, so any case that neither sets it nor hands it to a handler makes
			// the base class skip charging the use.
			var ret = new ReturnValue<bool>();
			ret.value = false;
			switch (boost_type)
			{
				case BoostType.ColorChanger:
					boostChangeColor.Dispatch(index);
					break;
				// Only this handler receives ret, so its listener decides whether the InstaBomb
				// use is charged.
				case BoostType.InstaBomb:
					boostInstaBomb.Dispatch(index, ret);
					break;
				case BoostType.S_ActivateBomb:
					boostAcitvateBomb.Dispatch(index);
					break;
				case BoostType.S_ReplaceBomb:
					boostReplaceBobm.Dispatch(index);
					break;
				case BoostType.S_ReplaceBomb_R3_S3:
					boostReplaceBombRS.Dispatch(index);
					break;
				case BoostType.S_ActovateDoubleBomb:
					boostActivateDoubleBomb.Dispatch(index);
					break;
				case BoostType.S_ReplaceDoubleBomb:
					boostReplaceDoubleBomb.Dispatch(index);
					break;
				case BoostType.S_ActivateCrossLine:
					boostActivateCrossLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceCrossLine:
					boostReplaceCrossLine.Dispatch(index);
					break;
				case BoostType.S_ActivateLine:
					boostActivateLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceLine:
					boostReplaceLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceLine_S3:
					boostReplaceLineS3.Dispatch(index);
					break;
				case BoostType.S_ReplaceLine_RS:
					boostReplaceLineRS.Dispatch(index);
					break;
				case BoostType.S_ReplaceTriLine:
					boostReplaceTriLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceRainBomb:
					boostReplaceRainBomb.Dispatch(index);
					break;
				case BoostType.S_ReplaceRainBomb_R:
					boostReplaceRainBombR.Dispatch(index);
					break;
				case BoostType.S_ReplaceCliber:
					boostReplaceClibmer.Dispatch(index);
					break;
				case BoostType.S_ActivateCannon_R:
					boostActivateCannon_R.Dispatch(index);
					break;
				case BoostType.S_ActivateForceBomb:
					boostActivateForceBomb.Dispatch(index);
					break;
				case BoostType.S_ActivateForceRowBullet:
					boostActivateForceRowBullet.Dispatch(index);
					break;
				case BoostType.BombClassic:
					boostBombClassic.Dispatch(index);
					break;
				case BoostType.StarDroid:
					boostActivateStarDroid.Dispatch(index);
					break;
				case BoostType.ColorCollect:
					boostActivateColorClollect.Dispatch(index);
					break;
				case BoostType.Magneto:
					boostActivateMagneto.Dispatch(index);
					break;
				case BoostType.ColumnBurster:
					boostActivateColumBuster.Dispatch(index);
					break;
				case BoostType.RowBurster:
					boostActivateRowBurster.Dispatch(index);
					break;
				case BoostType.ColorLimiter:
					boostActivateColorLimiter.Dispatch(index);
					break;
				case BoostType.Matcho:
					boostActivateMatcho.Dispatch(index);
					break;
				case BoostType.Snake:
					boostActivateSnake.Dispatch(index);
					break;
				case BoostType.DissolveDirt:
					boostDissolveDirt.Dispatch(index);
					break;
				case BoostType.DissolveViral:
					boostDissolveViral.Dispatch(index);
					break;
				case BoostType.ActivateCannon:
					boostActivateCannon.Dispatch(index);
					break;
				case BoostType.DissolveCage:
					boostDissolveCage.Dispatch(index);
					break;
				case BoostType.ActivateBomb:
					boostActivteAllBomb.Dispatch(index);
					break;
				// Set after the dispatch, so the change-all-color boost is always charged,
				// whatever its listener does.
				case BoostType.ChangeAllColor:
					boostChangeAllColor.Dispatch(index);
					ret.value = true;
					break;
				// Dispatched without the selected index; the signal has no parameters.
				case BoostType.CompanionCharge:
					boostActivateCompanionCharge.Dispatch();
					break;
			}
			// A boost type with no case here falls through to false, so nothing is dispatched and
			// nothing is charged.
			return ret.value;
		}

		/// <summary>
		/// Goes straight to item handling, so AcceptBoost's RenderBoostAnimation phase is never
		/// entered for these boosts.
		/// </summary>
		protected override void GotoNextPhase()
		{
			gamePhases.Enter(PhaseType.HandleItems);
		}
	}

	/// <summary>
	/// Parameters are a screen position, a float and a callback, matching the dispatch (position,
	/// 0f, null) used by the hailstorm command.
	/// </summary>
	public class ShowCompanionCharacterSignal : strange.extensions.signal.impl.Signal<CharacterPosition, float, Action> {}
	/// <summary>
	/// Sets the companion character to a state, with a flag as the second parameter, as in the
	/// dispatch (boost_launch, true).
	/// </summary>
	public class SetCompanionCharacterStateSignal : strange.extensions.signal.impl.Signal<CharacterState, bool> {}
	/// <summary>
	/// The single int each of these boost signals carries is the board index that ProcessBoost
	/// takes from the first selection.
	/// </summary>
	public class BoostActivateBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostDissolveDirtSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostDissolveViralSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateCannonSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostDissolveCageSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateAllBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostChangeAllColorSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostChangeColorSignal : strange.extensions.signal.impl.Signal<int> {}
	/// <summary>
	/// Carries the board index plus the ReturnValue that ProcessBoost returns, so its listener can
	/// report whether the use counts.
	/// </summary>
	public class BoostInstaBombSignal : strange.extensions.signal.impl.Signal<int, ReturnValue<bool>> {}
	public class BoostReplaceBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceBombRSSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateDoubleBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceDoubleBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateCrossLineSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceCrossLineSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateLineSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceLineSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceLineSSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceLineRSSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceTriLineSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceRainBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceRainBombRSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostReplaceClimberSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateCannonRSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateForceBombSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateForceRowBulletSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateBombClassicSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateStarDroidSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateColorCollectSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateMagnetoSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateColumnBursterSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateRowBursterSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateColorLimiterSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateMatchoSignal : strange.extensions.signal.impl.Signal<int> {}
	public class BoostActivateSnakeSignal : strange.extensions.signal.impl.Signal<int> {}
	/// <summary>
	/// Parameterless, unlike the other boost signals, because the companion charge needs no board
	/// position.
	/// </summary>
	public class BoostCompanionChargeSignal : strange.extensions.signal.impl.Signal {}
}
