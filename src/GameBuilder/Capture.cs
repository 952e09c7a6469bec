/*
 * Runs the builder's capture mode, which a single button both starts and finishes. Entering closes
 * the shutter with sounds and toggles scene objects. It then subscribes to the capture
 * controller's classification, board-found and board-lost events, starts capture, and later
 * reopens the shutter. While capture is active, those events drive a looping sound, the capture
 * button and the fit-board prompt. Finishing copies the captured colors into the current level and
 * reports analytics. Exiting reverses the subscriptions and toggles, then may unlock all content.
 * isActive flips only inside toggleNonCaptureObjects, so Enter and Exit must alternate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GarvaRio;
using UnityEngine;

namespace GameBuilder
{
    public class Capture : Mode
    {
        
        /// <summary>
        /// Read and cleared by HandleBoardUnlock, which unlocks only while this is set and the
        /// board was visible when exit began.
        /// </summary>
        public static bool UnlockingContent;

        /// <summary>
        /// Cleared on entering capture, raised by the board-found handler and cleared by the board-lost
        /// handler, so HandleBoardUnlock sees the tracking state as this capture ends.
        /// </summary>
        private bool _boardVisible;
        
        public BuildManager manager;

        private string _doorMoveSoundKey = "CaptureSFX/DoorMove";
        private string _doorShutSoundKey = "CaptureSFX/DoorShut";
        private string _captureButtonPressSoundKey = "CaptureSFX/CaptureButtonPress";
        private string _captureSuccessSoundKey = "CaptureSFX/CaptureSuccess";
        private string _captureObjectFoundSoundKey = "CaptureSFX/CaptureObjectFound";

        public CaptureButtonController captureButtonController;
        public UIButton uiButtonCloseCapture;
        public UIButtonOutline playButton;

        [SerializeField]
        private CaptureUIText _fitBoardInWindowText;

        public UIPopupBoardUnlock uiBoardUnlock;

        public Shutter shutter;

        public List<GameObject> objectsToShow;
        public List<GameObject> objectsToHide;

        [HideInInspector]
        public bool isActive;

        public CanvasGroup headerCanvasGroup;

        private Coroutine _resumeRoutine;
        private AudioSource _activeSource;
        
        private ICaptureInterface captureController;
        [SerializeField]
        private GameObject _captureContainerObject;

        private AudioSource _captureTrackingSource;

        private DateTime openedTimestamp;

        private void Awake()
        {
            // Awake runs before OnEnable, so the controller exists when OnEnable subscribes to it.
            captureController = _captureContainerObject.GetComponent<ICaptureInterface>();
        }

        private void Start()
        {
            Init();
        }
        
        private void OnEnable()
        {
            captureButtonController.uiButtonOutline.OnClick += handleCaptureButton;
            captureController.OnFullBoardNotVisible += _fitBoardInWindowText.TryNotifyUserBoardNotInWindow;
            captureController.OnClassificationComplete += _fitBoardInWindowText.FadeOut;
        }

        private void OnDisable()
        {
            // Removing the same handlers added in OnEnable keeps repeated enable and disable
            // cycles from stacking subscriptions.
            captureButtonController.uiButtonOutline.OnClick -= handleCaptureButton;
            captureController.OnFullBoardNotVisible -= _fitBoardInWindowText.TryNotifyUserBoardNotInWindow;
            captureController.OnClassificationComplete -= _fitBoardInWindowText.FadeOut;
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                if (isActive)
                {
                    // The shutter snaps shut without animation while the app is paused during
                    // capture.
                    shutter.CloseShutterImmediate();
                }
            }
            else
            {
                if (isActive)
                {
                    if (_resumeRoutine != null)
                    {
                        // Stopping an earlier resume coroutine leaves only one coroutine to reopen
                        // the shutter.
                        StopCoroutine(_resumeRoutine);
                    }
                    _resumeRoutine = StartCoroutine(ResumeCapture());
                }
            }
        }


        private IEnumerator ResumeCapture()
        {
            while (!captureController.IsCaptureReady())
            {
                yield return new WaitForEndOfFrame();
            }
            shutter.OpenShutter();
            // Resetting the timestamp makes the analytics duration count from the resume.
            openedTimestamp = DateTime.Now;

        }

        public override void Enter()
        {
            // isActive stays false until the coroutine has closed the shutter and toggled the
            // objects.
            StartCoroutine(DoStartCaptureShutterMagic());
            captureButtonController.DeActivate();
            // Cleared so that a board seen in an earlier session cannot trigger the unlock.
            _boardVisible = false;
        }

        public override void Exit()
        {
            base.Exit();
            StartCoroutine(DoStopCaptureShutterMagic());
        }

        IEnumerator DoStartCaptureShutterMagic()
        {
            playButton.interactable = false;
            var seq = shutter.CloseShutter();
            _activeSource = PlayCaptureSound(_doorMoveSoundKey);
            // The sound switch and object toggle wait until the shutter sequence completes and two
            // more frames pass, so the scene changes behind the closed shutter.
            yield return seq.WaitForCompletion();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _activeSource.Stop();
            _activeSource = PlayCaptureSound(_doorShutSoundKey);
            // This call sets isActive to true.
            toggleNonCaptureObjects(); 
            // These handlers are attached only after the shutter is closed and are removed at the
            // start of DoStopCaptureShutterMagic.
            captureController.OnClassificationComplete += handleProcessComplete;
            captureController.OnBoardFound += HandleOnTrackerFound;
            captureController.OnBoardLost += HandleOnTrackerNotFound;
            captureController.StartCapture();
            while (captureController.IsCaptureReady())
            {
                yield return new WaitForEndOfFrame();
            }
            
            yield return new WaitForSeconds(2);
            // The close button gets its handler and becomes interactable only here, and loses the
            // handler again just before the shutter reopens on exit.
            uiButtonCloseCapture.OnClick += handleCloseCaptureButton;
            uiButtonCloseCapture.interactable = true;
            seq = shutter.OpenShutter();
            // Both finish paths send this value to CustomAnalytics.ReportCaptureFinish.
            openedTimestamp = DateTime.Now;
        }

        IEnumerator DoStopCaptureShutterMagic()
        {
            uiButtonCloseCapture.interactable = false;
            playButton.interactable = true;
            captureButtonController.DeActivate();
            // Unsubscribing first keeps late board events from changing _boardVisible, so
            // HandleBoardUnlock sees the state from when exit began.
            captureController.OnClassificationComplete -= handleProcessComplete;
            captureController.OnBoardFound -= HandleOnTrackerFound;
            captureController.OnBoardLost -= HandleOnTrackerNotFound;
            captureController.DisableTracking();

            var seq = shutter.CloseShutter();
            _activeSource = PlayCaptureSound(_doorMoveSoundKey);
            yield return seq.WaitForCompletion();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _activeSource.Stop();
            _activeSource = PlayCaptureSound(_doorShutSoundKey);
            captureController.StopCapture();
            // This call sets isActive back to false.
            toggleNonCaptureObjects();
            yield return new WaitForSeconds(1);
            uiButtonCloseCapture.OnClick -= handleCloseCaptureButton;
            captureButtonController.Activate();
            seq = shutter.OpenShutter();
            yield return seq.WaitForCompletion();
            // The unlock runs only after the shutter has fully reopened on the builder view.
            HandleBoardUnlock();
        }

        private void HandleBoardUnlock()
        {
            if (UnlockingContent && _boardVisible)
            {
                // Clearing the flag first makes one raised flag grant one unlock. The stored
                // unlock data is loaded, fully unlocked and saved back to prefs.
                UnlockingContent = false;

                Unlocks _unlocks = new Unlocks();
                _unlocks.Load(PrefsManager.Instance.unlocks);
                _unlocks.UnlockAll();
                PrefsManager.Instance.unlocks = _unlocks.Save();

                if(uiBoardUnlock != null)
                    uiBoardUnlock.ShowSuccess();
                else
                    Debug.LogError("You need to assign a UIPopupBoardUnlock object to the Capture Object in the hierarchy");
            }
        }

        private void handleProcessComplete()
        {
            // Only the first completion while the button is inactive activates it and plays the
            // success sound; later completions do nothing until the button is deactivated again.
            if (!captureButtonController.isActive)
            {
                captureButtonController.Activate();
                PlayCaptureSound(_captureSuccessSoundKey);
            }
        }

        private void HandleOnTrackerFound()
        {
            _boardVisible = true;
            // The looping source is kept so the board-lost handler can stop it.
            _captureTrackingSource = PlayCaptureSound(_captureObjectFoundSoundKey, true);
        }
        
        private void HandleOnTrackerNotFound()
        {
            _boardVisible = false;
            if (_captureTrackingSource != null)
            {
                if(_captureTrackingSource.isPlaying)
                    _captureTrackingSource.Stop();;
                _captureTrackingSource = null;
            }
            // Losing the board disables the capture button until the next classification
            // reactivates it, and fades the prompt back in.
            captureButtonController.DeActivate();
            _fitBoardInWindowText.FadeIn();
        }

        public void handleCaptureButton()
        {
            PlayCaptureSound(_captureButtonPressSoundKey);
            if (!isActive)
            {
                Enter();
            }
            else
            {
                // While active, this button commits the capture. Colors are copied into the
                // wireframe before RefreshCurrentLevel, and the analytics count of non-blank cells
                // reflects the copied colors.
                Level level = manager.GetCurrentLevel();
                captureController.CopyLatestColors(level.wireframe);
                manager.RefreshCurrentLevel();
                CustomAnalytics.ReportCaptureFinish(CustomAnalytics.Event.CaptureSuccess, this.openedTimestamp, level.wireframe.CountNonBlank());

                Exit();
            }
        }

        private void handleCloseCaptureButton()
        {
            Exit();
            // A quit is reported with a count of zero.
            CustomAnalytics.ReportCaptureFinish(CustomAnalytics.Event.CaptureQuit, this.openedTimestamp, 0);
        }

        private void toggleNonCaptureObjects()
        {
            // isActive is read before it flips. When entering (false), objectsToHide go to zero
            // scale, objectsToShow go to one, and the header stops taking raycasts and input; when
            // exiting (true) this is reversed. Null entries are skipped.
            foreach (var item in objectsToHide)
            {
                if(item == null){continue;}
                if (isActive)
                {
                    item.transform.localScale = Vector3.one;
                }
                else
                {
                    item.transform.localScale = Vector3.zero;
                }
            }
            foreach (var item in objectsToShow)
            {
                if(item == null){continue;}
                if (isActive)
                {
                    item.transform.localScale = Vector3.zero;
                }
                else
                {
                    item.transform.localScale = Vector3.one;
                }
            }
            headerCanvasGroup.blocksRaycasts = isActive;
            headerCanvasGroup.interactable = isActive;
            isActive = !isActive;
        }

        private AudioSource PlayCaptureSound(string soundKey, bool looping = false)
        {
            // The returned source lets callers stop a sound, which matters for looping ones.
            var source = SoundManager.Instance.PlayEditorSoundEffect(SoundCache.Instance.GetClip(soundKey), looping);
            return source;
        }
    }
}
