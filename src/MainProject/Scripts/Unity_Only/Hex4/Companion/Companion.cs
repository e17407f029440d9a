/*
 * Tracks a companion skill's charge. Charge adds an amount plus the deltas returned by both
 * injected passive-skill objects, caps the result at requiredCharge, and switches state to Ready
 * at the cap. totalCharge keeps a running sum of raw amounts. PostReset runs after injection and
 * restores every field, while Reset only zeroes charge and state.
 */
using System;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Companion : ICompanion
	{
		private CompanionState _state ;
		public Companion ()
		{
			descriptionLocalizationKey = string.Empty;
			runningLocalizationKey = new LocalizationService.LocalizationKey (string.Empty);
		}

		/// <summary>
		/// Level in percentage (0..1)
		/// </summary>
		public float chargeLevel {
			get {
				// Divides the float charge by the int requiredCharge, so 3 of 4 gives 0.75.
				return _currentCharge / requiredCharge;
			}
		}

        public ColorId currentColor { get; set; }

        public int requiredCharge { get; set; }

		public float totalCharge { get; private set; }

		public CompanionState state { get { return _state; } 
			set {
				_state = value; 
			}
		}

		public string descriptionLocalizationKey { get; set; }

		public LocalizationService.LocalizationKey runningLocalizationKey { get; set; }

		public bool isCancelable { get; set; }

		public int movesAmount { get; set; }

		public int remainingMoves { get; set; }

		public CompanionInputType inputType { get; set; }

		public float currentCharge {
			get {
				return _currentCharge;
			}
			set {
				_currentCharge = value;
			}
		}

		private float _currentCharge { get; set; }

		public string currentState { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillData { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillData_Game { get; set; }

		[PostConstruct]
		public void PostReset ()
		{
			this.descriptionLocalizationKey = string.Empty;
			this.runningLocalizationKey = new LocalizationService.LocalizationKey (string.Empty);
			this.requiredCharge = 1;
			this.totalCharge = 0f;
			this.isCancelable = false;
			this.movesAmount = 0;
			this.remainingMoves = 1;
			this.inputType = CompanionInputType.Swap;
			this._currentCharge = 0f;
			this.currentState = null;
			this.state = CompanionState.None;
		}

		public void Charge (float amount)
		{
			if (ShouldCharge ()) {
				float passiveChargeDelta = passiveSkillData.AddCharge (amount);
				float passiveChargeDelta_Game = passiveSkillData_Game.AddCharge (amount);
				this._currentCharge += passiveChargeDelta;
				this._currentCharge += passiveChargeDelta_Game;
				
				// The passive deltas are added before Math.Min, so they are capped too: with
				// requiredCharge 10, charge 8, deltas 0 and amount 4, the charge becomes min(12,
				// 10) = 10 and state turns Ready.
				this._currentCharge = Math.Min (this._currentCharge + amount, requiredCharge);
				
				if (_currentCharge >= requiredCharge) {
					state = CompanionState.Ready;
				}
			}

			// This runs after the charge step, so the call that reaches Ready still counts its
			// amount. Only the raw amount is summed, never the passive deltas.
			if (state == CompanionState.Charging || state == CompanionState.Ready) {
				totalCharge += amount;
			}
		}

		public bool ShouldCharge ()
		{
			return state == CompanionState.Charging ? _currentCharge < requiredCharge : false;
		}

		public void Reset ()
		{
			// totalCharge and the settings are left as they are; PostReset restores those.
			this._currentCharge = 0f;
			this.state = CompanionState.None;
		}

		public Entity item { get; set; }

        public int skillID { get; set; }
    }
}
