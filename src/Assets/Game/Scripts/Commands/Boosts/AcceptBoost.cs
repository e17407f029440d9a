/*
 * Base command that applies the boost the player picked. It clears companion targets and switches
 * off viral spreading and climbing for this action, then asks the subclass to carry out the effect
 * through ProcessBoost. Only if that returns true is the use charged to the user's boost stock and
 * the round statistics. Whatever the result, it then resets the selection, refreshes the boost UI,
 * flags the round to recompute a possible move, records the boost as the last action, saves the
 * user and enters the next phase, which subclasses may override.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public abstract class AcceptBoost : Command
	{		
		/// <summary>
		/// Key for the round statistics counters, while the user's stock is always looked up by
		/// boost.type.
		/// </summary>
		protected abstract BoostType boostType {get;}

		/// <summary>
		/// Performs the boost effect. True means the use is charged; false leaves stock and
		/// statistics unchanged, but Execute still runs all the steps after it.
		/// </summary>
		protected abstract bool ProcessBoost ();

		[Inject]
		public IBoost boost { get ; set; }
	
		[Inject]
		public IViralSpread viralSpread { get; set; }

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public UpdateBoostsUISignal updateBoostUI { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public ResetBoostSelectionSignal resetBoostSelection { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }

		[Inject]
		public ITutorial tutorial {get;set;}

		[Inject]
		public IRoundStats roundStats {get;set;}

		[Inject]
		public IAudioService audioService {get;set;}

		[Inject]
		public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }

		public override void Execute()
		{
			resetCompanionTargets.Dispatch();

			viralSpread.isSpreading = false;
			climber.shouldClimb = false;	

			if (ProcessBoost()) 
			{
				BoostData boostData = user.boosts[boost.type];
				if(boostData == null) Log.Error("Boost item null error "+  boostType, string.Empty);
				int oldAmount = boostData.amount;
				// Read before any decrement, so it says whether this use is paid from free uses.
				bool useFreeAmount = boostData.freeAmount > 0;

				// During an active tutorial nothing is charged or counted.
				if(!tutorial.isActive)
				{
					boostData.useAmount++;
				
					// Free uses go first. Example: freeAmount 2 and amount 5 become freeAmount 1
					// and amount 5, and no round statistic changes.
					if (boostData.freeAmount > 0) 
					{
						boostData.freeAmount--;
					} 
					else 
					{
						// Example: freeAmount 0, amount 5, amountPurchased 1 becomes amount 4 and
						// amountPurchased 0, and both boostsUsed and purchasedBoostsUsed for
						// boostType rise by 1.
						boostData.amount--;

						int oldCount = 0;
						roundStats.boostsUsed.TryGetValue(boostType, out oldCount);
						roundStats.boostsUsed[boostType] = oldCount + 1;

						if (boostData.amountPurchased > 0)
						{
							oldCount = 0;
							roundStats.purchasedBoostsUsed.TryGetValue(boostType, out oldCount);
							roundStats.purchasedBoostsUsed[boostType] = oldCount + 1;
							boostData.amountPurchased--;
						}
					}
				}
				int newAmount = boostData.amount;

				// A use paid from free uses must leave amount unchanged; an error is logged if it
				// did change.
				if(useFreeAmount && oldAmount != newAmount) Log.Error("Boost item count changed error "+  boostType + " old " + oldAmount + " new " + newAmount, string.Empty);
			}
			resetBoostSelection.Dispatch();	
			updateBoostUI.Dispatch(boost.type);		
			round.createPossibleMove = true;
			round.lastActionType = LastActionType.UseBoost;
			saveUser.Dispatch(true);	
			GotoNextPhase();
		}	

		/// <summary>
		/// Default next phase; subclasses override this to enter a different one.
		/// </summary>
		protected virtual void GotoNextPhase()
		{
			gamePhases.Enter(PhaseType.RenderBoostAnimation);
		}
	}

	public class ResetBoostSelectionSignal : strange.extensions.signal.impl.Signal {}

	public class ResetCompanionTargetsSignal : strange.extensions.signal.impl.Signal {}
}
