/*
 * Builds the table of game phases. Each phase gets an ordered list of shared systems and, for many
 * phases, a signal stored as its onFinish. Every system is created once and filled by the
 * injector. Each PhaseType then gets a new Hex4Phase, filled either by a shared init handler, by
 * explicit Add calls, or both with a Remove. The same system instances are therefore added to many
 * phases. The table is cleared first and the systems are created before any phase refers to them.
 */
using System;
using
strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4 {
	public class InitGamePhases : Command {
		private IHex4System _updatePosition;
		private IHex4System _movingPath;
		private IHex4System _renderPosition;
		private IHex4System _renderOpacity;
		private IHex4System _renderLayers;
		private IHex4System _explosions;
		private IHex4System _bulletShooting;
		private IHex4System _cannonShooting;
		private IHex4System _bombShooting;
		private IHex4System _starShooting;
		private IHex4System _crossShooting;
		private IHex4System _colorSolving;
		private IHex4System _colorExploding;
		private IHex4System _colorShooting;
		private IHex4System _colorSweeping;
		private IHex4System _stopSpreading;
		private IHex4System _addItemView;
		private IHex4System _delayedAddItemView;
		private IHex4System _scoreItem;
		private IHex4System _removeItem;
		private IHex4System _deactivateMagnet;
		private IHex4System _resolveDamage;
		private IHex4System _resolveLockDamage;
		private IHex4System _delayedActivating;
		private IHex4System _registerObjectives;
		private IHex4System _chargingCompanion;
		private IHex4System _playSoundSystem;
		private IHex4System _renderItemEventsSystem;
		private IHex4System _delayFinishingPhaseSystem;
		private IHex4System _delayedMergingSystem;
		private IHex4System _createSuperGems;
		private IHex4System _removeItemEventsBaseDelay;
		private IHex4System _adjustRefilledColors;
		private IHex4System _removeDeadBoss;
		private IHex4System _resolveBossDamage;
		private IHex4System _updateViewColor;
		private IHex4System _reloadBeforeHandleItemSystem;
		private IHex4System _rotateSystem;
		private IHex4System _reloadOnTurnEndSystem;
		private IHex4System _handOverViewsSystem;

		private IHex4System _convterSystem;
		private IHex4System _updatePipeDataSystem;
		private IHex4System _waitForEndTurnToReplaceSystem;

		public InitGamePhases() {}

		[Inject]
		public IEntityCache repo { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		public override void Execute() {
			// Empties the table so a repeated run of this command starts without the phases
			// registered last time.
			phases.Clear();
			// Must come before the AddPhase calls: the init handlers and Add calls read these
			// fields, and they would add null systems if they ran earlier.
			InitSystems();
			// Phases added without a signal type get no onFinish value set.
			AddPhase(PhaseType.RenderInitialBoard, InitRenderBoardPhase);
			AddPhase(PhaseType.ReceivingInput, InitRenderBoardPhase);
			AddPhase(PhaseType.EditorInput, InitRenderBoardPhase);
			AddPhase(PhaseType.ActivatingBoost, InitRenderBoardPhase);
			AddPhase(PhaseType.ActivatingCompanion, InitRenderBoardPhase);
			// The type argument is the signal stored as this phase's onFinish; here, finishing
			// RenderMagneto yields HandleMagnetoAnimationDoneSignal.
			AddPhase<HandleMagnetoAnimationDoneSignal>(PhaseType.RenderMagneto, InitRenderBoardPhase);
			AddPhase<EnterCleanUpSignal>(PhaseType.RenderDissolving, InitRenderBoardPhase);
			AddPhase<CheckSwappingSignal>(PhaseType.RenderSnappingIn, InitRenderBoardPhase);
			AddPhase<EnterReceivingInputSignal>(PhaseType.RenderSnappingBack, InitRenderBoardPhase);
			AddPhase<EnterAutoMergeSignal>(PhaseType.RenderRefilling, InitRenderBoardPhase);
			AddPhase<PrepareNextMoveSignal>(PhaseType.RenderResultingBoard, InitRenderBoardPhase);
			// A null init handler means the phase holds only the three systems added explicitly.
			AddPhase<EnterRenderResultSignal> (PhaseType.RenderSpiderViews, null)
					.Add(_renderPosition)
					.Add(_delayedAddItemView)
					.Add(_handOverViewsSystem);
			AddPhase<LastHurrahHandleItemPlacingSignal>(PhaseType.LastHurrahRenderItemPlacing, InitRenderBoardPhase);
			AddPhase<HandleLastHurrahPhaseSignal>(PhaseType.LastHurrahRenderFireworks, InitRenderBoardPhase);
			AddPhase<EnterScoringSignal>(PhaseType.HandleItems, InitHandleItemsPhase);
			// Reuses the full item-handling list, then removes cannon shooting for the last-hurrah
			// variant.
			AddPhase<HandleLastHurrahPhaseSignal>(PhaseType.LastHurrahHandleItems, InitHandleItemsPhase)
					.Remove(_cannonShooting);
			AddPhase<HandleLastHurrahPhaseSignal>(PhaseType.LastHurrahScoring, null)
					.Add(_scoreItem);
			AddPhase<HandleLastHurrahPhaseSignal>(PhaseType.LastHurrahCleanUp, null)
					.Add(_removeItem);
			// Scoring has no init handler: it registers objectives, scores items and charges the
			// companion, then yields EnterRenderDissolvingSignal.
			AddPhase<EnterRenderDissolvingSignal>(PhaseType.Scoring, null)
					.Add(_registerObjectives)
					.Add(_scoreItem)
					.Add(_chargingCompanion);
			AddPhase<EnterRenderRefillingSignal>(PhaseType.CleaningUp, null)
					.Add(_removeItem)
					.Add(_createSuperGems)
					.Add(_delayedActivating)
					.Add(_removeDeadBoss);
			// Holds most of the board-render list, led by the delayed merging system, but without
			// the sound and pipe-data systems.
			AddPhase<HandleRefillingSignal>(PhaseType.AutoMerge, null)
					.Add(_delayedMergingSystem)
					.Add(_movingPath)
					.Add(_addItemView)
					.Add(_delayedAddItemView)
					.Add(_updateViewColor)
					.Add(_updatePosition)
					.Add(_renderPosition)
					.Add(_renderItemEventsSystem)
					.Add(_removeItemEventsBaseDelay)
					.Add(_renderOpacity)
					.Add(_renderLayers)
					.Add(_convterSystem)
					.Add(_delayFinishingPhaseSystem);
			AddPhase<EnterRenderRefillingSignal>(PhaseType.AdjustRefilledColors, null)
					.Add(_adjustRefilledColors);
			// These phases have neither systems nor an onFinish signal.
			AddPhase(PhaseType.None);
			AddPhase(PhaseType.Ready);
			AddPhase(PhaseType.Pausing);
			AddPhase(PhaseType.Winning);
			AddPhase(PhaseType.Losing);
			AddPhase(PhaseType.Quitting);
			AddPhase<EnterHandleItemsSignal>(PhaseType.RenderBoostAnimation, InitRenderBoardPhase);
			AddPhase<PrepareNextMoveSignal>(PhaseType.BossAction, InitRenderBoardPhase);
			// The end-of-turn phase runs rotation and the wait-to-replace system, then yields
			// EnterReceivingInputSignal.
			AddPhase<EnterReceivingInputSignal>(PhaseType.TurnEndActions, null)
					.Add(_rotateSystem)
					.Add(_waitForEndTurnToReplaceSystem);
		}

		void InitSystems() {
			_updatePosition = CreateSystem<UpdatePositionSystem>();
			_renderPosition = CreateSystem<RenderPositionSystem>();
			_renderOpacity = CreateSystem<RenderOpacitySystem>();
			// The layer render system is built with BoardItemLayer as its cid and three component
			// type IDs, rather than through CreateSystem.
			_renderLayers = CreateRenderSystem(CId.BoardItemLayer, new int[] {
				CId.ViewComponent,
				CId.BoardItemLayer,
				CId.UpdateLayer});
			_explosions = CreateSystem<ExplodingSystem>();
			_bulletShooting = CreateSystem<BulletShootingSystem>();
			_cannonShooting = CreateSystem<CannonShootingSystem>();
			_bombShooting = CreateSystem<BombShootingSystem>();
			_starShooting = CreateSystem<StarShootingSystem>();
			_crossShooting = CreateSystem<CrossShootingSystem>();
			_colorSolving = CreateSystem<ColorSolvingSystem>();
			_colorExploding = CreateSystem<ColorExplodingSystem>();
			_colorShooting = CreateSystem<ColorShootingSystem>();
			_colorSweeping = CreateSystem<ColorSweepingSystem>();
			_stopSpreading = CreateSystem<StopViralSpreadingSystem>();
			_addItemView = CreateSystem<AddItemViewSystem>();
			_delayedAddItemView = CreateSystem<DelayedAddItemViewSystem>();
			_scoreItem = CreateSystem<ScoreItemSystem>();
			_removeItem = CreateSystem<RemoveItemSystem>();
			_deactivateMagnet = CreateSystem<DeactivateMagnetSystem>();
			_resolveDamage = CreateSystem<ResolveDamageSystem>();
			_resolveLockDamage = CreateSystem<ResolveLockDamageSystem>();
			_delayedActivating = CreateSystem<ActivateTriggeredSystem>();
			_registerObjectives = CreateSystem<RegisterObjectivesSystem>();
			_chargingCompanion = CreateSystem<ChargingCompanionSystem>();
			_playSoundSystem = CreateSystem<PlaySoundSystem>();
			_renderItemEventsSystem = CreateSystem<RenderItemEventsSystem>();
			_delayFinishingPhaseSystem = CreateSystem<DelayingFinishingPhaseSystem>();
			_movingPath = CreateSystem<MoveSystem>();
			_delayedMergingSystem = CreateSystem<DelayedMergingSystem>();
			_createSuperGems = CreateSystem<CreateSuperGemsSystem>();
			_removeItemEventsBaseDelay = CreateSystem<RemoveItemEventsBaseDelaySystem>();
			_adjustRefilledColors = CreateSystem<AdjustRefilledColorsSystem>();
			_removeDeadBoss = CreateSystem<RemoveDeadBossSystem>();
			_resolveBossDamage = CreateSystem<ResolveBossDamageSystem>();
			_updateViewColor = CreateSystem<UpdateViewColorSystem>();
			_reloadBeforeHandleItemSystem = CreateSystem<ReloadBeforeHandleItemSystem>();
			_rotateSystem = CreateSystem<RotateSystem>();
			_reloadOnTurnEndSystem = CreateSystem<ReloadAfterSwap>();
			_handOverViewsSystem = CreateSystem<HandOverViewsSystem>();

			_convterSystem = CreateSystem<ConverterSystem>();
			_updatePipeDataSystem = CreateSystem<UpdatePipeDataSystem>();
			_waitForEndTurnToReplaceSystem = CreateSystem<WaitForEndTurnToReplaceSystem>();
		}

		/// <summary>
		/// Shared by many render phases; because the same instances are added each time, any state
		/// a system keeps is seen by every phase that holds it.
		/// </summary>
		void InitRenderBoardPhase(IPhase phase) {
			phase
				.Add(_playSoundSystem)
				.Add(_movingPath)
				.Add(_addItemView)
				.Add(_delayedAddItemView)
				.Add(_updateViewColor)
				.Add(_updatePosition)
				.Add(_renderPosition)
				.Add(_renderItemEventsSystem)
				.Add(_removeItemEventsBaseDelay)
				.Add(_renderOpacity)
				.Add(_renderLayers)
				.Add(_convterSystem)
				.Add(_delayFinishingPhaseSystem)
				.Add(_updatePipeDataSystem);
		}

		/// <summary>
		/// Used for HandleItems and LastHurrahHandleItems; the latter removes _cannonShooting after
		/// this runs.
		/// </summary>
		void InitHandleItemsPhase(IPhase phase) {
			phase
				.Add(_explosions)
				.Add(_bulletShooting)
				.Add(_cannonShooting)
				.Add(_starShooting)
				.Add(_crossShooting)
				.Add(_bombShooting)
				.Add(_colorSolving)
				.Add(_colorExploding)
				.Add(_colorShooting)
				.Add(_colorSweeping)
				.Add(_stopSpreading)
				.Add(_deactivateMagnet)
				.Add(_resolveDamage)
				.Add(_resolveLockDamage)
				.Add(_resolveBossDamage);
		}

		/// <summary>
		/// Creates the system with its parameterless constructor, then injects it through
		/// injectionBinder, which Command provides, so its [Inject] members are set before any
		/// phase uses it.
		/// </summary>
		T CreateSystem<T>() where T : IHex4System, new() {
			T system = new T();
			injectionBinder.injector.Inject(system);
			return system;
		}

		T CreateSubSystem<T>() where T : Entitas.IReactiveSubEntitySystem, new() {
			T system = new T();
			injectionBinder.injector.Inject(system);
			return system;
		}

		/// <summary>
		/// Builds the phase through the untyped overload, then fetches the signal instance of type
		/// T from injectionBinder and stores it as onFinish.
		/// </summary>
		Hex4Phase AddPhase<T>(PhaseType type, Action<IPhase> initHandler = null) where T : Signal {
			Hex4Phase phase = AddPhase(type, initHandler);
			phase.onFinish = injectionBinder.GetInstance<T>();
			return phase;
		}

		/// <summary>
		/// Registers the new phase under its type before calling initHandler on it. It returns the
		/// phase so callers can chain further Add or Remove calls.
		/// </summary>
		Hex4Phase AddPhase(PhaseType type, Action<IPhase> initHandler = null) {
			Hex4Phase phase = new Hex4Phase();
			phases.Add(type, phase);
			if (initHandler != null) {
				initHandler(phase);
			}
			return phase;
		}

		IHex4System CreateRenderSystem(int cid, int[] typeIds) {
			RenderLayersSystem system = new RenderLayersSystem {
				cid = cid,
				typeIds = typeIds
			};
			injectionBinder.injector.Inject(system);
			// cid is assigned again after injection, so the value passed in is the one left once
			// Inject has run.
			system.cid = cid;
			return system;
		}
	}
}
