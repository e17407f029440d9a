/*
 * Drives the settings panel, which switches between sub-panels held in inspector fields: base,
 * rename, record and language. Navigation tracks currentNode and lastNode. SwitchTo, BackToBase
 * and GoBack start a coroutine that plays Hide on the outgoing node and Show on the incoming one
 * 0.2 s later, while the node fields change at once. Refresh fills labels from properties the
 * mediator sets, reloads the name blacklist and shows the starting panel three frames later. Most
 * user actions lock NGUI input briefly and raise an event for the mediator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class SettingsView : WireableView, ISettingsView
    {
        #region animator names

        const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

        #endregion

        #region inspector fields

        #region ui components

        public UIButton faceBookBtn;
        public GameObject faceBookMask;
        public UIInput nameInput;
        public UILabel nameLabel;
        public UILabel fbNameLabel;
        public UI2DSprite profile_sprite;
        public UISprite profile_local;
        public UILabel invite_id_label;
        public UILabel currencyFreeLabel;
        public UILabel currencyBuyLabel;
        public UILabel coinFreeLabel;
        public UILabel coinBuyLabel;
        public GameObject baseNode;
        public GameObject RecordNode;
        public GameObject RenameNode;
        public GameObject langOptionNode;
        public UILabel versionLabel;
        public OptionButtonView soundOption;
        public OptionButtonView musicOption;
        public UILabel userIDLabel;
        public GameObject GMPanel;
        public UIButton GPLoginBtn;
        public UIButton GCLoginBtn;
        public GameObject GCLoginMask;
        public UILabel gp_login_label;
        public UILabel gc_login_label;
        public GameObject logoutNode;
        public Transform renameBt;
        public Transform copyBt;
        public GameObject fbInfoNode;

        #endregion

        #endregion

        #region fields

        /// <summary>
        /// The sub-panel now on screen. OnEsc compares it with baseNode, and the switch methods
        /// compare it with their target to skip switching to the panel already shown.
        /// </summary>
        GameObject currentNode;
        /// <summary>
        /// The panel GoBack returns to; GoBack swaps it with currentNode.
        /// </summary>
        GameObject lastNode;
        public LangToggleSetButton[] langToggleBtns;
        /// <summary>
        /// Lower-cased blacklist lines used as a set, with every value true. InitBlacklist refills
        /// it on each Refresh and IsIllegalWord looks words up in it.
        /// </summary>
        Dictionary<string,bool> blacklisstDic = new Dictionary<string,bool>();

        #endregion

        #region callbacks

        /// <summary>
        /// Starts as an empty delegate, so invoking _onClose works even with no subscriber.
        /// </summary>
        Action _onClose = delegate { };

        public event Action onClose
        {
            add { _onClose += value; }
            remove { _onClose -= value; }
        }

        Action _onLoginFacebook;

        public event Action onLoginFacebook
        {
            add { _onLoginFacebook += value; }
            remove { _onLoginFacebook -= value; }
        }

        Action _onSelectHead;

        public event Action onSelectHead
        {
            add { _onSelectHead += value; }
            remove { _onSelectHead -= value; }
        }
        
        Action _onLoginGPGC;

        public event Action onLoginGPGC
        {
            add { _onLoginGPGC += value; }
            remove { _onLoginGPGC -= value; }
        }
        
        Action _onIllegalName;

        public event Action onIllegalName
        {
            add { _onIllegalName += value; }
            remove { _onIllegalName -= value; }
        }
        
        Action _onAchivements;

        public event Action onAchivements
        {
            add { _onAchivements += value; }
            remove { _onAchivements -= value; }
        }
        
        Action _onLogout;
        
        public event Action onLogout
        {
            add { _onLogout += value; }
            remove { _onLogout -= value; }
        }


        Action<string> _onSetLanguage;

        public event Action<string> onSetLanguage
        {
            add { _onSetLanguage += value; }
            remove { _onSetLanguage -= value; }
        }

        Action _onFAQ;
        
        public event Action onFAQ
        {
            add { _onFAQ += value; }
            remove { _onFAQ -= value; }
        }

        Action _onFeedback;
        
        public event Action onFeedback
        {
            add { _onFeedback += value; }
            remove { _onFeedback -= value; }
        }


        #endregion

        #region properties

        public bool isFacebookLogin
        {
            get;
            set;
        }
        
        /// <summary>
        /// When true the panel opens directly on RenameNode, and both GoBack and OnClose treat that
        /// panel as the whole view.
        /// </summary>
        public bool isRename
        {
            get;
            set;
        }

        public string facebookID
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public string fbName
        {
            get;
            set;
        }
        
        public Sprite profile
        {
            get;
            set;
        }

        public string invite_code
        {
            get;
            set;
        }

        public string invite_code_copy
        {
            get;
            set;
        }

        public IAudioService audioService
        {
            get;
            set;
        }
        
        public string gpgc_btn_txt{
            set {
                gp_login_label.text = value;
                gp_login_label.text = value;
            }
        }

        /// <summary>
        /// Backing value for userHead; RefreshFacebookInfo uses its decimal text as a sprite name,
        /// so 3 selects sprite "3".
        /// </summary>
        int _userHead;

        public int userHead {
            get {
                return _userHead;
            }

            set {
                _userHead = value;
            }
        }

        public bool isGPGCLogin {
            set {}
        }


        #endregion

        #region wireable methods

        /// <summary>
        /// Escape goes back one level: from any sub-panel to baseNode with a click sound, and from
        /// baseNode it closes the view. When LockUI(0.6f) returns false, the press is ignored.
        /// </summary>
        public void OnEsc()
        {
            if (!LockUI(0.6f)) return;

            if (currentNode != baseNode)
                SwitchToWithAudio(baseNode);
            else
                OnClose();
        }

        /// <summary>
        /// Loads the blacklist first, so a rename confirmed after this checks against the current
        /// list. The panel itself is shown later by DelayShowBaseNode, not here.
        /// </summary>
        public override void Refresh()
        {   
            InitBlacklist();
            RefreshInviteCode();
            RefreshFacebookInfo();
            nameInput.value = name;
            nameLabel.text = name;
            fbNameLabel.text = fbName;
            StartCoroutine(DelayShowBaseNode());
            versionLabel.text = "Version " + BuildEnvironmentConfig.current.appVersion + string.Empty + BuildEnvironmentConfig.current.quality;
            // The GP login button is shown and the GC one hidden on every refresh, whatever the
            // platform.
            GPLoginBtn.gameObject.SetActive(true);
            GCLoginBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Delays ShowBaseNode by three end-of-frame waits, so Refresh returns before any sub-panel
        /// is activated or animated.
        /// </summary>
        IEnumerator DelayShowBaseNode() {
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            ShowBaseNode();
        }
        
        #endregion


        /// <summary>
        /// Plays Hide on the entry panel, which is RenameNode when isRename and baseNode otherwise,
        /// not on currentNode. onClose is raised 0.4 s later so the hide animation can play first.
        /// </summary>
        public void OnClose()
        {
            NGUIMask.CurrentInstance.LockUI();

            GameObject node = baseNode;

            if (isRename)
                node = RenameNode;

            TriggerAnimation(node, ANIMATION_STATE_TRIGGER_HIDE);
            
            StartCoroutine(DelayInvoke(()=>
                {
                    _onClose();
                }, 0.4f));
        }

        /// <summary>
        /// true disables the Facebook button and shows its mask; false enables the button and hides
        /// the mask.
        /// </summary>
        public void RefreshFaceBtn(bool value)
        {
            if (value)
            {
                faceBookBtn.isEnabled = false;
                faceBookMask.SetActive(true);
            }
            else
            {
                faceBookBtn.isEnabled = true;
                faceBookMask.SetActive(false);
            }
        }

        public void RefreshFacebookInfo()
        {

            if (isFacebookLogin) {
                fbInfoNode.SetActive (true);
            } else {
                fbInfoNode.SetActive (false);
            }
            // With no profile sprite the remote picture is hidden. profile_local gets its sprite
            // name from userHead in both cases.
            if (profile != null) {
                profile_sprite.gameObject.SetActive(true);
                profile_sprite.sprite2D = profile;
            }
            else {
                profile_sprite.gameObject.SetActive(false);
            }
            profile_local.spriteName = userHead.ToString();

        }


        public void RefreshInviteCode()
        {
            invite_id_label.text = invite_code;
        }

        public void OnLoginFacebook()
        {
            // Locks input for 0.8 s before raising the event, so repeated taps during login are
            // blocked.
            NGUIMask.CurrentInstance.LockUI(0.8f);
            _onLoginFacebook();
        }

        /// <summary>
        /// Any amount above zero gets group separators, so 1234567 shows as "1,234,567" under a
        /// culture that uses commas. Zero or a negative amount shows "0", because "#,###" would
        /// turn 0 into an empty string.
        /// </summary>
        public void SetCurrency(int currencyFree, int currencyBuy, int coinFree, int coinBuy)
        {
            if (currencyFree > 0)
            {
                currencyFreeLabel.text = currencyFree.ToString("#,###");
            }
            else {
                currencyFreeLabel.text = "0";
            }
            if (currencyBuy > 0)
            {
                currencyBuyLabel.text = currencyBuy.ToString("#,###");
            }
            else {
                currencyBuyLabel.text = "0";
            }
            if (coinFree > 0)
            {
                coinFreeLabel.text = coinFree.ToString("#,###");
            }
            else
            {
                coinFreeLabel.text = "0";
            }
            if (coinBuy > 0)
            {
                coinBuyLabel.text = coinBuy.ToString("#,###");
            }
            else
            {
                coinBuyLabel.text = "0";
            }

            // Also resets the language toggles to the active language, which discards any toggle
            // choice that was not confirmed.
            RefreshLang (LocalFontContainer.Instance.language);
        }

        /// <summary>
        /// Hides the record, rename and language panels, then shows and animates the entry panel.
        /// Setting it as both current and last leaves GoBack with nowhere to go until a switch
        /// happens.
        /// </summary>
        public void ShowBaseNode() {
            RecordNode.SetActive(false);
            RenameNode.SetActive(false);
            langOptionNode.SetActive(false);
            GameObject newNode = baseNode;
            if (isRename)
                newNode = RenameNode;

            newNode.SetActive(true);

            TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);

            currentNode = newNode;
            lastNode = newNode;
        }

        // window management
        public void OnSelectHead() {
            NGUIMask.CurrentInstance.LockUI(0.8f);
            if (_onSelectHead != null)
                _onSelectHead ();
        }

        /// <summary>
        /// In rename mode, going back closes the view. Otherwise it switches to lastNode and swaps
        /// the two fields. For example, after switching from A to B, GoBack shows A with lastNode
        /// B, and a second GoBack shows B again.
        /// </summary>
        public void GoBack()
        {
            if (isRename)
            {
                OnClose();
                return;
            }
            
            if (lastNode == currentNode) return;

            StartCoroutine (SwitchWindow(currentNode, lastNode));

            var t = lastNode;
            lastNode = currentNode;
            currentNode = t;
        }

        /// <summary>
        /// Records the panel being left as lastNode, so GoBack can return to it.
        /// </summary>
        public void BackToBase()
        {
            if (currentNode == baseNode) return;

            StartCoroutine(SwitchWindow(currentNode, baseNode));

            lastNode = currentNode;
            currentNode = baseNode;
        }

        public void SwitchToWithAudio(GameObject newNode)
        {
            audioService.Play(AudioId.NeutralButtonReal, true);
            SwitchTo(newNode);
        }

        /// <summary>
        /// The fields change before the animations finish, so a second switch within 0.2 s treats
        /// the new currentNode as the outgoing panel.
        /// </summary>
        public void SwitchTo(GameObject newNode)
        {
            if (currentNode == newNode) return;

            StartCoroutine(SwitchWindow(currentNode, newNode));

            lastNode = currentNode;            
            currentNode = newNode;

        }

        /// <summary>
        /// The 0.6 s lock covers the 0.2 s gap between hiding the old panel and showing the new
        /// one, plus part of the show animation.
        /// </summary>
        IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode)
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);

            TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
            yield return new WaitForSeconds(0.2f);
            TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
        }

        /// <summary>
        /// Restores unit scale and tints the object's UIWidget white; an object without a UIWidget
        /// only gets its scale reset.
        /// </summary>
        void ResetState(GameObject obj)
        {
            obj.transform.localScale = Vector3.one;

            var uiWidget = obj.GetComponent<UIWidget>();

            if (uiWidget)
                uiWidget.color = Color.white;
        }

        /// <summary>
        /// Activates the object before setting the trigger, because an inactive Animator does not
        /// process triggers. Both triggers are cleared first so a pending Show cannot fire after a
        /// Hide, or the reverse. An object without an Animator is logged and left unchanged.
        /// </summary>
        void TriggerAnimation(GameObject obj, string trigger)
        {
            var animator = obj.GetComponent<Animator>();

            if (animator == null) {
                Debug.LogError("xxxxxxxxxxxx ");
                return;
            }

            obj.SetActive(true);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            animator.SetTrigger(trigger);
        }


        public void HelpShiftFAQ()
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            _onFAQ();
        }


        public void HelpShiftFeedback()
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            _onFeedback();
        }

        public void InitSoundOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler)
        {
            soundOption.Init(isOn, optionText, leftText, rightText, handler);
        }

        public void InitMusicOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler)
        {
            musicOption.Init(isOn, optionText, leftText, rightText, handler);
        }

        public void SetUserID(string userID)
        {
            userIDLabel.text = userID;
        }

        public void CopyID()
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            // Copies invite_code_copy, not the invite_code text shown in the label.
            PitayaService._UtilityPlugin_copyClipbord(invite_code_copy);
        }

        public void OnGPGCLogin()
        {
            NGUIMask.CurrentInstance.LockUI(0.4f);
            _onLoginGPGC();
        }

        /// <summary>
        /// A rejected name, which includes empty or whitespace-only input, puts the current name
        /// back in the input and raises onIllegalName without leaving the panel. An accepted name
        /// is stored trimmed and shown, then GoBack leaves the rename panel; in rename mode that
        /// closes the view.
        /// </summary>
        public void OnConfirmRename() {
            NGUIMask.CurrentInstance.LockUI(0.5f);

            if (IsIllegalWord (nameInput.value)) {
                nameInput.value = name;
                _onIllegalName();
                return;
            }

            name = nameInput.value.Trim();
            nameLabel.text = name;
            GoBack();
        }
        /// <summary>
        /// Lower-cases the trimmed text and tests every substring of two or more characters against
        /// the blacklist, longest first. For "abc" it checks "abc", then "bc", then "ab". Single
        /// characters are never looked up, so one-letter blacklist entries never match.
        /// </summary>
        bool IsIllegalWord(string str) {
            str = str.Trim ();
            if (string.IsNullOrEmpty ((str)))
                return true;
            str = str.ToLower ();
            for (int wlen = str.Length; wlen > 1; wlen--) {
                string subStr;
                for(int i = str.Length - wlen; i >= 0; i--) {
                    subStr = str.Substring(i,wlen);
                    if (subStr != string.Empty && blacklisstDic.ContainsKey(subStr)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Converts CRLF and lone CR to LF before splitting, so any line-ending style gives the
        /// same entries. Empty lines are skipped and duplicate lines collapse into one key. Lines
        /// are not trimmed, so surrounding spaces stay part of the word.
        /// </summary>
        void InitBlacklist(){
            var content = shaco.ResourcesEx.LoadResourcesOrLocal("Txt/blacklist").ToString ();
            string temp_content = content.Replace ("\r\n", "\n");
            temp_content = temp_content.Replace ("\r","\n");
            string[] lines = temp_content.Split ('\n');
            blacklisstDic.Clear ();
            foreach (string line in lines) {
                if (!string.IsNullOrEmpty(line)) {
                    blacklisstDic [line.ToLower()] = true;
                }
            }
        }

        public void OnPrivacyPolicy()
        {
            // Locks input for the default duration before handing off to the external page.
            NGUIMask.CurrentInstance.LockUI();
            Application.OpenURL ("https://www.publisher.example/policy/policy.html");
        }

        public void OnTermsOfService()
        {
            NGUIMask.CurrentInstance.LockUI();
            Application.OpenURL("https://www.publisher.example/legal/terms-of-service/");
        }

        public void OnAchievments() {
            NGUIMask.CurrentInstance.LockUI();
            _onAchivements();
        }
        
        public void OnLogout() {
            NGUIMask.CurrentInstance.LockUI(0.4f);

            _onLogout();
        }

        public void ShowLogout() {
            TriggerAnimation(logoutNode,ANIMATION_STATE_TRIGGER_SHOW);
            
        }
        
        /// <summary>
        /// Deactivates the node 0.4 s after the Hide trigger, so the hide animation plays before
        /// the node disappears.
        /// </summary>
        public void HideLogout() {
            TriggerAnimation(logoutNode,ANIMATION_STATE_TRIGGER_HIDE);
            StartCoroutine(DelayInvoke(()=> {
                logoutNode.SetActive(false);

            }, 0.4f));
            
        }

        /// <summary>
        /// Turns on only the toggle whose lang equals the given code and turns off all the others;
        /// if none matches, every toggle ends up off.
        /// </summary>
        void RefreshLang(string seletLang) {
            for (int i = 0; i < langToggleBtns.Length; i ++) {
                LangToggleSetButton langToggleBtn = langToggleBtns[i];
                if (seletLang == langToggleBtn.lang) {
                    langToggleBtn.isToggle = true;  
                } else
                    langToggleBtn.isToggle = false;
            }
        }

        /// <summary>
        /// Changes only the toggle display; the choice takes effect only when SetLang sends it.
        /// </summary>
        public void ChangeLang(LangToggleSetButton langToggleBtn_) {
            string selectLang = langToggleBtn_.lang;
            RefreshLang (selectLang);
        }
        /// <summary>
        /// Sends the language of the first toggled button, or the current language if none is
        /// toggled, so the event always gets a value.
        /// </summary>
        public void SetLang() {
            string selectLang = LocalFontContainer.Instance.language;
            for (int i = 0;i < langToggleBtns.Length; i ++) {
                LangToggleSetButton langToggleBtn = langToggleBtns[i];
                if (langToggleBtn.isToggle) {
                    selectLang = langToggleBtn.lang;
                    break;
                }
            }

            _onSetLanguage (selectLang);
        }

        /// <summary>
        /// Leaves the language panel the same way a back press does.
        /// </summary>
        public void ConfirmChangeLang() {
            GoBack ();
        }

        /// <summary>
        /// Syncs the toggles to the active language before showing the panel, so it opens on the
        /// current choice.
        /// </summary>
        public void SwitchToLang() {
            RefreshLang (LocalFontContainer.Instance.language);
            SwitchTo(langOptionNode);
        }
    }
}
