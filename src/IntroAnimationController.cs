/*
 * Plays a Spine intro animation and an audio clip side by side, each after its own optional delay,
 * and calls back once both have finished. Play starts the combined coroutine, which launches the
 * two child coroutines and polls their done flags every frame until both are true.
 */
using System.Collections;
using UnityEngine;
using Spine;

	public class IntroAnimationController : MonoBehaviour {
		#region Editor
		[SerializeField] private SkeletonAnimation	_animation;
		[SerializeField] private string				_animationName;
		[SerializeField] private float				_animationDelay;
		[SerializeField] private AudioSource		_audio;
		[SerializeField] private float				_audioDelay;
		#endregion
		#region MonoBehaviour lifecycle
		public void Awake() {
			SkeletonDataAsset	asset		= _animation.skeletonDataAsset;
			AnimationStateData	stateData	= asset.GetAnimationStateData();
		}
		#endregion
		#region Inspector exposed methods
		public void Play(System.Action callback) {
			StartCoroutine(PlayCoroutine(callback));
		}
		/// <summary>
		/// The callback is invoked without a null check, so callers must pass one.
		/// </summary>
		private IEnumerator PlayCoroutine(System.Action callback) {

			bool animationDone = false;
			StartCoroutine(PlayAnimationCoroutine(()=>{
				animationDone = true;
			}));

			bool audioDone = false;
			StartCoroutine(PlayAudioCoroutine(()=>{
				audioDone = true;
			}));

			while (!animationDone || !audioDone) {
				yield return null;
			}
			callback();
		}
		private IEnumerator PlayAnimationCoroutine(System.Action callback) {
			if (_animationDelay > 0) {
				yield return new WaitForSeconds(_animationDelay);
			}
			bool done = false;
			// The handler removes itself on the first End event, so a later replay does not flip a
			// stale flag. It is attached before the animation name is set, so that end is not
			// missed.
			Spine.AnimationState.StartEndDelegate endHandler = null;
			endHandler = (state, trackIndex)=>{
				done = true;
				_animation.state.End -= endHandler;
			};
			_animation.state.End += endHandler;
			_animation.AnimationName = _animationName;

			while (!done) {
				yield return null;
			}
			callback();
		}
		private IEnumerator PlayAudioCoroutine(System.Action callback) {
			// PlayDelayed schedules the clip. Waiting out the same delay keeps the isPlaying loop
			// below from seeing the not-yet-started clip and ending early.
			if (_audioDelay > 0) {
				_audio.PlayDelayed(_audioDelay);
				yield return new WaitForSeconds(_audioDelay);
			}
			else {
				_audio.Play();
			}
			while (_audio.isPlaying) {
				yield return null;
			}
			callback();
		}
		#endregion
	}
