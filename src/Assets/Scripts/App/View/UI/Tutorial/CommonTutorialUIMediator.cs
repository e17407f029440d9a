/*
 * Drives a tutorial overlay through a fixed chain of steps. ShowCommonTutorialStepSignal hands
 * step data to the view. The view's refreshLastStep event moves the teacher character to the
 * step's position and passes characterReachedPosition as the completion callback. When the
 * character arrives, OnCharacterReachedPosition shows the localised step text and runs the step's
 * special method. The view's toNextStep event dispatches CommonTutorialSignal with an empty
 * string, and HideCommonTutorialSignal hides the overlay.
 */
using UnityEngine;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 
{
    public class CommonTutorialUIMediator : Mediator<ICommonTutorialUIView>
    {
        [Inject] public ShowCommonTutorialStepSignal showTutorialStep { get; set; }
        [Inject] public HideCommonTutorialSignal hideTutorial { get; set; }
        [Inject] public ILocalizationService localizationService { get; set; }
        [Inject] public CommonTutorialSignal commonTutorialSignal { get; set; }
        [Inject] public IUser user { get; set; }

        /// <summary>
        /// Held in a field so that the same subscribed delegate instance can be passed to the view
        /// and then unsubscribed in OnRemove.
        /// </summary>
        Action characterReachedPosition;

		public override void OnRegister()
		{
            base.OnRegister();
            showTutorialStep.AddListener(Show);
            hideTutorial.AddListener(HideTutorial);
            characterReachedPosition += OnCharacterReachedPosition;
            view.refreshLastStep += RefreshLastStep;
            view.toNextStep += ToNextStep;
		}

		public override void OnRemove()
		{
            base.OnRemove();
            showTutorialStep.RemoveListener(Show);
            hideTutorial.RemoveListener(HideTutorial);
            characterReachedPosition -= OnCharacterReachedPosition;
            view.refreshLastStep -= RefreshLastStep;
            view.toNextStep -= ToNextStep;
        }

        void OnGameEnded()
        {
            view.Hide();
        }
        
        void Show(TutorialViewData data)
        {
            view.RefreshTutorial(data);
        }

        /// <summary>
        /// Known names are "AvatarCoin", which adds five puzzle pieces, and
        /// "DisableDrag"/"EnableDrag", which toggle dragging on one fixed avatar grid entry. A null
        /// or unknown name has no case, so it falls to default and only logs a warning.
        /// </summary>
        void ExcuteSpecialMethod(string method)
        {
            switch (method)
            {
                case "AvatarCoin":
                {
                    for (int i = 0; i < 5; i++)
                    {
                        user.myPageData.AddPuzzleNum();
                    }
                    break;
                }
                case "DisableDrag":
                    // The object found at this path must carry a UIDragScrollView component,
                    // because GetComponent's result is used directly.
                    var trans = view.FindTransform("AvatarScreen(Clone)/AvatarScreenPortrait(Clone)/Foreground/scale/StateController/AvatarHorizontal/AvatarScrollView/AvatarGrid/4001");
                    if (trans != null)
                    {
                        trans.gameObject.GetComponent<UIDragScrollView>().enabled = false;
                    }
                    break;
                case "EnableDrag":
                    var trans2 = view.FindTransform("AvatarScreen(Clone)/AvatarScreenPortrait(Clone)/Foreground/scale/StateController/AvatarHorizontal/AvatarScrollView/AvatarGrid/4001");
                    if (trans2 != null)
                    {
                        trans2.gameObject.GetComponent<UIDragScrollView>().enabled = true;
                    }
                    break;
                default:
                    UnityLogHandler.Log("[Warning] undefined special method ： " + method);
                    break;
            }
        }

        void ToNextStep()
        {
            commonTutorialSignal.Dispatch(string.Empty);
        }

        void RefreshLastStep()
        {
            // The view invokes characterReachedPosition once the teacher reaches
            // currentViewData.position.
            view.ShowTeacherAtPosition(view.currentViewData.position, characterReachedPosition);
        }

        void OnCharacterReachedPosition()
        {
            // A step with no text shows nothing, and its special method is not run either.
            if (view.currentViewData != null && view.currentViewData.text != null)
            {
                string tutorialString = localizationService.GetText(view.currentViewData.text);
                view.Show(tutorialString, view.currentViewData.position);
                if(null != view.currentViewData) ExcuteSpecialMethod(view.currentViewData.specialMethod);
            }
        }

        void HideTutorial()
        {
            view.Hide();
        }
    }
}
