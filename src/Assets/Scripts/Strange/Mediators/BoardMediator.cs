/*
 * Connects the board view to the game's signals and input state. Drag and tap events from the view
 * are turned into HandleDragInput and HandleTapInput dispatches, and AddViewComponent requests get
 * a view object built by the board view. GameStarted and LockBoardTapAndDrag switch the view's
 * acceptingInput off for a timed window, and RemoveGame clears the board. Every listener added in
 * OnRegister is removed in OnRemove, and OnRemove disables input before unsubscribing.
 */
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class BoardMediator : Mediator<IBoardView>
    {
        #region attributes

        /// <summary>
        /// Last drag target already dispatched. OnDragStarted sets it to int.MinValue, which no
        /// board index matches, so the first OnDragged of a drag always dispatches.
        /// </summary>
        private int _target;

        [Inject]
        public AddViewComponentSignal addViewComponent { get; set; }

        [Inject]
        public AddTouchColliderSignal addTouchCollider { get; set; }

        [Inject]
        public GameStartedSignal gameStarted { get; set; }

        [Inject]
        public HandleDragInputSignal handleDragInput { get; set; }

        [Inject]
        public HandleTapInputSignal handleTapInput { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        [Inject]
        public LockBoardTapAndDrag lockBoardTapandDrag { get; set; }

        [Inject]
        public RemoveGameSignal removeGameSignal { get; set; }

        [Inject]
        public EscSignal escSignal { get; set; }


        #endregion

        #region protected

        public override void OnRegister()
        {
            addTouchCollider.AddListener(view.AddTouchCollider);
            addViewComponent.AddListener(AddViewComponent);
            gameStarted.AddListener(GameStarted);

            view.onDragStarted+=OnDragStarted;
            view.onDragged+=OnDragged;
            view.onTapped+=OnTapped;

            lockBoardTapandDrag.AddListener(OnLockBoard);
            removeGameSignal.AddListener(OnRemoveGame);

            base.OnRegister();
            view.onApplicationQuit+=OnApplicationQuit;
        }

        public override void OnRemove()
        {
            // Input is turned off before the handlers are detached, so the view stops accepting
            // input for the rest of teardown.
            view.acceptingInput = false;
            addTouchCollider.RemoveListener(view.AddTouchCollider);
            addViewComponent.RemoveListener(AddViewComponent);
            gameStarted.RemoveListener(GameStarted);

            view.onDragStarted-=OnDragStarted;
            view.onDragged-=OnDragged;
            view.onTapped-=OnTapped;

            lockBoardTapandDrag.RemoveListener(OnLockBoard);
            removeGameSignal.RemoveListener(OnRemoveGame);

            base.OnRemove();
            view.onApplicationQuit-=OnApplicationQuit;
        }
        #endregion

        private void OnApplicationQuit()
        {
            // The Esc signal is sent on quit only while NGUITools is not loading.
            if(!NGUITools.IsLoading)
                escSignal.Dispatch();
        }
        private void OnRemoveGame()
        {
            view.ClearBoard();
        }

        /// <summary>
        /// Each call queues its own re-enable through Loom after lockTime. Locks do not stack: with
        /// a 3-second lock followed by a 1-second lock, input comes back when the 1-second callback
        /// fires, even though the first lock has not expired.
        /// </summary>
        private void OnLockBoard(float lockTime)
        {
            view.acceptingInput=false;
            Loom.QueueOnMainThread(delegate
            {
                view.acceptingInput=true;
            },lockTime);
        }

        /// <summary>
        /// Game start blocks board input for a fixed 4.5 delay, using the same Loom re-enable as
        /// OnLockBoard.
        /// </summary>
        private void GameStarted()
        {
            view.acceptingInput = false;
            Loom.QueueOnMainThread(delegate
            {
                view.acceptingInput = true;
            },4.5f);
        }


        /// <summary>
        /// Only the ReceivingInput phase starts a real drag. In any other phase the drag start is
        /// handed to OnTapped with the same index.
        /// </summary>
        private void OnDragStarted(int startIndex)
        {
            if(phases.currentType==PhaseType.ReceivingInput)
            {
                _target=int.MinValue;
                move.dragStarted=true;
            }
            else
                OnTapped(startIndex);
        }

        /// <summary>
        /// Dispatches only when the hovered target changes. Example: a drag from 5 over targets 6,
        /// 6, 7 sends the pairs (5,6) and (5,7) once each. The current phase is not checked here.
        /// </summary>
        private void OnDragged(int originIndex,int targetIndex)
        {
            if(_target != targetIndex)
            {
                _target = targetIndex;
                PairData pair=new PairData(originIndex,targetIndex);
                handleDragInput.Dispatch(pair);
            }
        }

        private void OnTapped(int index)
        {
            handleTapInput.Dispatch(index);
        }

        /// <summary>
        /// The created view object is stored back on the component, using its prefabId together
        /// with the given id.
        /// </summary>
        private void AddViewComponent(ViewComponent comp,string id)
        {
            comp.view=view.CreateViewComponent(comp.prefabId,id);
        }

    }
}
