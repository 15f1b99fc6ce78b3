/*
 * Slides a board container between a shown and a hidden local position with HOTween and reports
 * when each slide finishes. Show activates the container before tweening toward the show position.
 * Hide tweens toward the hide position and deactivates the container only once that tween
 * completes. Each direction keeps one pending callback, which its completion handler runs and then
 * clears, so a second call before completion replaces the earlier callback.
 */
using UnityEngine;
using Holoville.HOTween;

using System;


namespace BridaFen.Puzzle.Controller
{
    public class PuzzleMatrixBoardViewController : MonoBehaviour
    {
        [SerializeField] private GameObject _container = null;

        [SerializeField] private Vector3 _showPosition = Vector3.zero;
        [SerializeField] private TweenParamsContainer _showParams = null;

        [SerializeField] private Vector3 _hidePosition = Vector3.zero;
        [SerializeField] private TweenParamsContainer _hideParams = null;

        /// <summary>
        /// HOTween animates this property by its name, "localPosition", on this component, which is
        /// how the tweens move the container's transform; renaming the property would stop Show and
        /// Hide from moving anything.
        /// </summary>
        public Vector3 localPosition
        {
            get
            {
                return _container.transform.localPosition;
            }
            set
            {
                _container.transform.localPosition = value;
            }
        }

        public void Show()
        {
            Show(null);
        }

        private Action _showCallback = null;
        public void Show(Action callback)
        {
            _container.SetActive(true);
            _showCallback = callback;

            TweenParms parms = new TweenParms();
            TweenParamsContainer.ApplyTo(parms, _showParams);
            parms.Prop("localPosition", _showPosition);
            parms.OnComplete(onShowComplete);
            HOTween.To(this, _showParams.duration, parms);
        }

        private void onShowComplete()
        {
            if (_showCallback != null)
                _showCallback();
            _showCallback = null;
        }

        public void Hide()
        {
            Hide(null);
        }

        private Action _hideCallback = null;
        public void Hide(Action callback)
        {
            _hideCallback = callback;

            TweenParms parms = new TweenParms();
            TweenParamsContainer.ApplyTo(parms, _hideParams);
            parms.Prop("localPosition", _hidePosition);
            parms.OnComplete(onHideComplete);
            HOTween.To(this, _hideParams.duration, parms);
        }

        public void onHideComplete()
        {
            _container.SetActive(false);
            if (_hideCallback != null)
                _hideCallback();
            _hideCallback = null;
        }
    }
}
