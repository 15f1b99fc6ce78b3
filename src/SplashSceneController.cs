/*
 * Drives the splash scene. On the first launch only, tracked by a PlayerPrefs key, it loads the
 * intro prefab under the anchor and plays it. It then starts music, particles and frontend setup,
 * and moves to the configured scene once initialization reaches the online-ready state. Awake
 * builds the intro before Start decides whether to play it or finish at once.
 */
using UnityEngine;
using GameDataModel;
using BridaFen.Common.Singleton;

public class SplashSceneController : MonoBehaviour {
	
	[SerializeField] private SceneTransitionManager.Scene nextScene;
	[SerializeField] private Color backgroundColor;
	[SerializeField] private ParticleSystem _particles;
	[SerializeField] private Transform _introAnchor;
		
	[SerializeField] private string _introAnimationResourceName;

	private Object introAnimPrefab;
	private IntroAnimationController _introAnimation;

	#region MonoBehaviour lifecycle

	private void Awake() {
		Singleton<LCDController>.Instantiate();

		// The key is written at once, so the intro is skipped on every later launch, even if this
		// one is interrupted.
		if(!PlayerPrefs.HasKey("IntroMoviePlayed")) {
			InitializationManager.FirstPlay = true;
			PlayerPrefs.SetInt("IntroMoviePlayed", 1);

			introAnimPrefab = Resources.Load(_introAnimationResourceName);
			_introAnimation = (Instantiate(introAnimPrefab) as GameObject).GetComponent<IntroAnimationController>();
			_introAnimation.transform.parent = _introAnchor;
			_introAnimation.transform.localPosition = Vector3.zero;
		}
	}

	private void Start() {
		if (_introAnimation != null) {
			_introAnimation.Play(onFinishCallback);
		} else {
			onFinishCallback();
		}

	}

	private void onFinishCallback() {
		// Destroying the anchor also destroys the intro instance parented to it.
		Destroy(_introAnchor.gameObject);
		if (introAnimPrefab) {
			Resources.UnloadAsset(introAnimPrefab);
			introAnimPrefab = null;
		}
		AudioController.PlayBGM(BGMClipType.Map_1);
		_particles.Play();

		HeavySingleton<BBFrontend>.instance.Initialize(null);
		Singleton<InitializationManager>.Instantiate();
		Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, moveToNextScene);
	}
	#endregion

	#region Controller Methods

	private void moveToNextScene() {
		// With _NULL as the next scene, the splash scene stays in place.
		if (nextScene == SceneTransitionManager.Scene._NULL) {
			return;
		}
		SceneTransitionManager.TransitionInDone += destroyMe;
		SceneTransitionManager.PushToScene(nextScene);
	}

	/// <summary>
	/// Unsubscribes from the static event before destroying itself, so later transitions do not
	/// call into a destroyed object.
	/// </summary>
	private void destroyMe() {
		SceneTransitionManager.TransitionInDone -= destroyMe;
		Destroy(gameObject);
	}
	#endregion
}
