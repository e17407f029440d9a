/*
 * Binds the chosen level and its tutorial as values, then each game model and helper as a
 * context-wide singleton, so all later init and game commands share one instance of each. It is
 * the first command in HeadlessGameContext's async init chain, and BindCrossContextToGame and
 * BindGameMediators inject the cache and mediator mapping bound here.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BindGameModels : Command
	{
		/// <summary>
		/// levelList.level must be set before this runs, since its name is read to look up the
		/// tutorial.
		/// </summary>
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ITutorialList tutorials { get; set; }

		#region implemented abstract members of Command
		public override void Execute ()
		{
			// the level the player chose
			injectionBinder.Bind<ILevel> ().ToValue (levelList.level);
			// its tutorial (TutorialList keys them by the level's name)
			injectionBinder.Bind<ITutorial> ().ToValue (tutorials.GetTutorial (levelList.level.name));

            BindModel<ICrossContextSignalCache,CrossContextSignalCache> ();
            BindModel<IMediatorMapping,MediatorMapping> ();
            BindModel<IMediatorCache,MediatorCache> ();
            BindModel<IEntityCache,EntityCache> ();
			BindModel<IGamePhases, GamePhases> ();
			BindModel<IBoard,Board> ();
	        BindModel<ILayerMap,LayerMap> ();
			BindModel<ICurrentMove,Move> ();
			BindModel<IScore,Score> ();
			BindModel<IObjectives,Objectives> ();
			BindModel<IRound,Round> ();
			BindModel<IViralSpread,ViralSpread> ();
			BindModel<IClimber,Climber> ();
			BindModel<IColorSweeps,ColorSweeps>();
			BindModel<ICompanion,Companion>();
			BindModel<IDropping,Dropping>();
			BindModel<IItemHelper,ItemHelper>();
            BindModel<IAnimationHelper, AnimationHelper>();
            BindModel<IHint,Hint>();
            BindModel<IItemFactory,ItemFactory>();
			BindModel<ILastHurrah,LastHurrah>();
			BindModel<IOverlayText, OverlayText>();
			BindModel<IBoss,Boss>();
			BindModel<IBoost,Boost>();	
			BindModel<IConnections,Connections>();
			BindModel<IAdaptiveColorSpawning,AdaptiveColorSpawning>();
			BindModel<IFindPossibleMovesHelper,FindPossibleMovesHelper>();
			BindModel<IFindCombosHelper,FindCombosHelper>();
			BindModel<IPassiveSkillDataPerRound_Game, PassiveSkillDataPerRound_Game>();

            // These three are bound by concrete type, so they are injected as their own classes
            // rather than through an interface.
            injectionBinder.Bind<RecycleSystem>().ToSingleton();
			injectionBinder.Bind<ReloadAfterSwap>().ToSingleton();
			injectionBinder.Bind<ReloadBeforeHandleItemSystem>().ToSingleton();
		}

		/// <summary>
		/// Binds the interface to T with ToSingleton, so every injection of TInterface in this
		/// context receives the same T instance.
		/// </summary>
		private void BindModel<TInterface,T>(){
			injectionBinder.Bind<TInterface> ().To<T> ().ToSingleton ();
		}
		#endregion
	}
}
