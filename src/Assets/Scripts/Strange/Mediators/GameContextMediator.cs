/*
 * Builds and mediates the game screen's sub-views when registered. The board is created under this
 * view, while the companion, tutorial, character and boost bar views are created under the NGUI
 * root. Each one is sent to mediateView so its own mediator attaches. InitGameViews shows or hides
 * them according to the level's companion type and tutorial steps. RemoveGame only deactivates
 * them, and OnRemove destroys and releases them.
 */
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class GameContextMediator : Mediator<IGameContextView>
    {
        #region attributes

        /// <summary>
        /// Created in OnRegister and set to null in OnRemove.
        /// </summary>
        IMediatableView _companionView;
        IMediatableView _tutorialView;
        IMediatableView _companionCharacterView;
        IMediatableView _board;
        IMediatableView _boostsView;

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public GameStartedSignal gameStarted { get; set; }

        [Inject]
        public InitGameViews initGameVies { get; set; }

        [Inject]
        public RemoveGameSignal removeGameSignal { get; set; }

        #endregion

        #region protected

        public override void OnRegister()
        {
            // The board is created as a child of this view, and the existing tutorialView is
            // mediated along with the new sub-views.
            _board=view.CreateSubView("Prefabs/Game/Board");
            mediateView.Dispatch(_board);
            mediateView.Dispatch(view.tutorialView);
            _companionView=CreateNGUISubView("Prefabs/UI/NGUI/Companion");
            _tutorialView=CreateNGUISubView("Prefabs/UI/NGUI/TutorialUIScreen");
            _companionCharacterView=CreateNGUISubView("Prefabs/UI/NGUI/CharacterScreen");
            _boostsView=CreateNGUISubView(PrefabAssetPath.BOOSTS + "BoostBar");

            gameStarted.AddListener(OnGameStarted);
            initGameVies.AddListener(OnInitGameViews);
            removeGameSignal.AddListener(OnRemoveGame);
            base.OnRegister();
        }
        /// <summary>
        /// Always passes false to the view.
        /// </summary>
        private void OnGameStarted()
        {
            bool realStart=false;
            view.OnGameStarted(realStart);
        }

        /// <summary>
        /// The null checks make each removal happen at most once, even if OnRemove runs again.
        /// </summary>
        public override void OnRemove()
        {
            if(_companionView!=null)
            {
                _companionView.Remove();
                _companionView=null;
            }
            if(_tutorialView!=null)
            {
                _tutorialView.Remove();
                _tutorialView=null;
            }
            if(_companionCharacterView!=null)
            {
                _companionCharacterView.Remove();
                _companionCharacterView=null;
            }
            if(_board!=null)
            {
                _board.Remove();
                _board=null;
            }
            if(_boostsView!=null)
            {
                _boostsView.Remove();
                _boostsView=null;
            }

            gameStarted.RemoveListener(OnGameStarted);
            initGameVies.RemoveListener(OnInitGameViews);
            removeGameSignal.RemoveListener(OnRemoveGame);
            base.OnRemove();
        }
        #endregion

        /// <summary>
        /// Hides the views but keeps them for reuse by OnInitGameViews. The board is not hidden
        /// here; BoardMediator clears it on the same signal.
        /// </summary>
        private void OnRemoveGame()
        {
            (_companionView as MediatableView).gameObject.SetActive(false);
            (_tutorialView as MediatableView).gameObject.SetActive(false);
            //maybe we are in the middle of a tutorial mediator, meaing: the hint is active and on the game screen
            view.tutorialView.HideHelpingHand();
            (_companionCharacterView as MediatableView).gameObject.SetActive(false);
            (_boostsView as MediatableView).gameObject.SetActive(false);
        }
        /// <summary>
        /// The companion view is shown only when the level has a companion, and the tutorial view
        /// only when the tutorial has steps. The character view is shown if either holds. The
        /// context view is then placed at (0, 1.4).
        /// </summary>
        private void OnInitGameViews()
        {
            MediatableView cv=_companionView as MediatableView;
            if(level.companionType != CompanionTypeId.None)
            {
                cv.gameObject.SetActive(true);
            }
            else
            {
                cv.gameObject.SetActive(false);
            }
            cv=_tutorialView as MediatableView;
            if(tutorial.hasSteps)
            {
                cv.gameObject.SetActive(true);
            }
            else
            {
                cv.gameObject.SetActive(false);
            }
            cv=_companionCharacterView as MediatableView;
            if(level.companionType != CompanionTypeId.None||tutorial.hasSteps)
            {
                cv.gameObject.SetActive(true);
            }
            else
            {
                cv.gameObject.SetActive(false);
            }
            UnityEngine.Vector2 pos=new UnityEngine.Vector2(0f,1.4f);
            view.position=pos;
        }
        /// <summary>
        /// Creates the sub-view under the NGUI root, dispatches it for mediation, and returns it so
        /// the caller can hide or remove it later.
        /// </summary>
        private IMediatableView CreateNGUISubView(string viewId)
        {
            IMediatableView normalView=ViewUtilitites.GetUIRootView(UIScreenTypeId.NGUI);
            IMediatableView subView=normalView.CreateSubView(viewId);
            mediateView.Dispatch(subView);
            return subView;
        }
    }
}
