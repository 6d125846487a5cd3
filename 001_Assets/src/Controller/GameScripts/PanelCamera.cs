/*
 * Moves the camera between panel canvas groups when GameManager reports a panel change, fading the
 * old group out and the new one in along inspector curves, and offers a white-screen fade that
 * runs a callback at full white. A new panel change stops any transition still running; white
 * fades are not tracked and may overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PanelCamera : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve fadeOut;
        [SerializeField]
        private AnimationCurve fadeIn;
        [SerializeField]
        private AnimationCurve WhitefadeOut;
        [SerializeField]
        private AnimationCurve WHitefadeIn;
        [SerializeField]
        private CanvasGroup whitePanel;

        private Coroutine transitionCoroutine;

        #region Singleton
        public static PanelCamera Instance { get; private set; }

        /// <summary>
        /// Keeps the first instance; a later one removes this component at once.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                DestroyImmediate(this);
            }
        }

        #endregion

        void Start()
        {
            GameManager.Instance.PanelChangeEvent.AddListener(OnPanelChange);

            Debug.Log(GameManager.Instance.PanelCanvasGroup(GameManager.Instance.CurrentPanel));
            // The camera takes the panel's x and y but keeps its own z, so it stays at the same
            // depth in front of the canvases.
            transform.position = GameManager.Instance.PanelCanvasGroup(GameManager.Instance.CurrentPanel).transform.position + transform.position.z * Vector3.forward;
        }

        private void OnPanelChange(Panel oldPanel, Panel newPanel)
        {
            CanvasGroup oldCanvasGroup = GameManager.Instance.PanelCanvasGroup(oldPanel);
            CanvasGroup newCanvasGroup = GameManager.Instance.PanelCanvasGroup(newPanel);

            if(transitionCoroutine != null)
            {
                StopCoroutine(transitionCoroutine);
            }

            transitionCoroutine = StartCoroutine(TransitionCoroutine(oldCanvasGroup, newCanvasGroup));
        }

        private IEnumerator TransitionCoroutine(CanvasGroup oldCanvasGroup, CanvasGroup newCanvasGroup)
        {
            // Each curve needs at least two keys; otherwise the coroutine ends at once and the
            // panels are not switched.
            if(fadeOut.length < 2 || fadeIn.length < 2)
            {
                yield break;
            }

            float cameraZ = transform.position.z;

            // Each phase lasts until its curve's last key time; with a last key at 0.5, the
            // fade-out runs about 30 frames at 60 fps.
            float fadeOutTime = fadeOut[fadeOut.length - 1].time;
            float fadeInTime = fadeIn[fadeIn.length - 1].time;

            float time = 0;

            oldCanvasGroup.alpha = fadeOut.Evaluate(0);
            transform.position = oldCanvasGroup.transform.position + cameraZ * Vector3.forward;

            while (time < fadeOutTime)
            {
                oldCanvasGroup.alpha = fadeOut.Evaluate(time);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }

            oldCanvasGroup.alpha = fadeOut.Evaluate(fadeOutTime);
            // The old panel is deactivated before the new one is activated and the camera is moved
            // onto it.
            oldCanvasGroup.gameObject.SetActive(false);
            newCanvasGroup.gameObject.SetActive(true);

            time = 0;

            newCanvasGroup.alpha = fadeIn.Evaluate(0);
            transform.position = newCanvasGroup.transform.position + cameraZ * Vector3.forward;

            while (time < fadeInTime)
            {
                newCanvasGroup.alpha = fadeIn.Evaluate(time);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }

            newCanvasGroup.alpha = fadeIn.Evaluate(fadeInTime);
        }
        public void WhiteFade(System.Action Callback)
        {
            StartCoroutine(TransitionWhite(Callback));
        }
        /// <summary>
        /// Both white curves need at least two keys, or Callback is never called. The panel rises
        /// from 0 along WHitefadeIn, is forced to 1, and Callback runs at full white before the
        /// panel fades back out along WhitefadeOut to 0.
        /// </summary>
        private IEnumerator TransitionWhite(System.Action Callback)
        {
            if (WhitefadeOut.length < 2 || WHitefadeIn.length < 2)
            {
                yield break;
            }

            float whitefadeOutTime = WhitefadeOut[WhitefadeOut.length - 1].time;
            float whitefadeInTime = WHitefadeIn[WHitefadeIn.length - 1].time;

            float time = 0;

            time = 0;

            whitePanel.alpha = 0f;

            while (time < whitefadeInTime)
            {
                whitePanel.alpha = WHitefadeIn.Evaluate(time);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }
            whitePanel.alpha = 1f;

            Callback();
            // Gives changes made by Callback a frame to take effect before the fade-out starts.
            yield return null;

            time = 0;

            while (time < whitefadeOutTime)
            {
                whitePanel.alpha = WhitefadeOut.Evaluate(time);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }

            whitePanel.alpha = 0f;
            yield return null;
        }
    }
}
