/*
 * Registers which mediator type serves each game view interface, so views created later can be
 * paired with their mediators.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BindGameMediators : Command
	{
		public BindGameMediators ()
		{}
		
		/// <summary>
		/// Bound as a singleton by BindGameModels, which HeadlessGameContext lists before this
		/// command.
		/// </summary>
		[Inject]
		public IMediatorMapping mediatorMap { get; set; }

		public override void Execute ()
		{
			mediatorMap.Register<IGameContextView,GameContextMediator>();
			mediatorMap.Register<IBoardView,BoardMediator>();
			mediatorMap.Register<ICompanionView,CompanionMediator>();
			mediatorMap.Register<IBoostsView,BoostsMediator>();
			// The three boost button interfaces share BoostButtonMediator; separate interfaces let
			// each button be registered on its own.
			mediatorMap.Register<IBoostButtonView1,BoostButtonMediator>();
			mediatorMap.Register<IBoostButtonView2,BoostButtonMediator>();
			mediatorMap.Register<IBoostButtonView3,BoostButtonMediator>();
			mediatorMap.Register<IBoostBubbleView,BoostBubbleMediator>();
			mediatorMap.Register<ITutorialUIView,TutorialUIMediator>();
			mediatorMap.Register<ITutorialView,TutorialMediator>();
			mediatorMap.Register<ICharacterView,CharacterMediator>();
			mediatorMap.Register<IArrowView,ArrowMediator>();
		}
	}
}
