using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.Singleton;

/// <summary>
/// Changes scenes. PushToScene plays the transitions out of the current scene, loads the level
/// named after the Scene, waits until the new scene sets readyToTransitionIn, plays the transitions
/// in and raises TransitionInDone. The pushed scenes are kept as a history.
/// </summary>
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
	/// <summary>
	/// The level names. _NULL is no scene.
	/// </summary>
	public enum Scene {
		_NULL,
		BBMapScene,
		BBPuzzleBattle
	}

	/// <summary>
	/// One entry of the scene history.
	/// </summary>
	public class SceneDM {
		public Scene _scene;

		public SceneDM(Scene scene) {
			_scene = scene;
		}
	}

	private const float TRANSITION_TIME = 0.5f;

	/// <summary>
	/// Set by the new scene (or by whoever pushes) once it can be shown; cleared when its
	/// transition in ends.
	/// </summary>
	public static bool readyToTransitionIn = false;

	public static event Action TransitionInDone;

	private Stack<SceneDM> _history = new Stack<SceneDM>();
	private List<SceneTransition> _transitions = new List<SceneTransition>();
	private SceneController _sceneController;
	private bool _transitioning = false;

	public static SceneDM CurrentSceneDM {
		get { return instance._history.Count > 0 ? instance._history.Peek() : null; }
	}

	public static void ClearHistory() {
		instance._history.Clear();
	}

	/// <summary>
	/// A push while another scene change runs is ignored.
	/// </summary>
	public static void PushToScene(Scene scene) {
		if (instance._transitioning) {
			Log.WarningNoTrace(">>>SceneTransitionManager.PushToScene:: {0} ignored, already changing scene", scene);
			return;
		}
		Log.InfoNoTrace(">>>SceneTransitionManager.PushToScene:: {0}", scene);
		instance._history.Push(new SceneDM(scene));
		instance.StartCoroutine(instance.ChangeScene(scene));
	}

	public static void AddTransition(SceneTransition transition) {
		instance._transitions.Add(transition);
	}

	public static void RemoveTransition(SceneTransition transition) {
		instance._transitions.Remove(transition);
	}

	public static void SetSceneController(SceneController controller) {
		instance._sceneController = controller;
	}

	private IEnumerator ChangeScene(Scene scene) {
		_transitioning = true;

		if (_sceneController != null) {
			_sceneController.OnBeginTransitionOut();
		}
		yield return StartCoroutine(PlayTransitions(0f, 1f));

		// The old scene controller goes with its level; the new one sets itself in its Awake.
		_sceneController = null;
		Application.LoadLevel(scene.ToString());

		while (!readyToTransitionIn) {
			yield return null;
		}

		if (_sceneController != null) {
			_sceneController.OnBeginTransitionIn();
		}
		yield return StartCoroutine(PlayTransitions(1f, 0f));
		if (_sceneController != null) {
			_sceneController.OnEndTransitionIn();
		}

		readyToTransitionIn = false;
		_transitioning = false;
		Log.InfoNoTrace(">>>SceneTransitionManager.ChangeScene:: {0} in", scene);
		if (TransitionInDone != null) {
			TransitionInDone();
		}
	}

	private IEnumerator PlayTransitions(float from, float to) {
		List<SceneTransition> transitions = _transitions.FindAll(t => t != null);
		if (transitions.Count == 0) {
			yield break;
		}
		foreach (SceneTransition t in transitions) {
			t.PrepareTransition();
		}
		for (float time = 0f; time < TRANSITION_TIME; time += Time.deltaTime) {
			float t = Mathf.Lerp(from, to, time / TRANSITION_TIME);
			foreach (SceneTransition transition in transitions) {
				if (transition != null) {
					transition.UpdateTransition(t);
				}
			}
			yield return null;
		}
		foreach (SceneTransition transition in transitions) {
			if (transition != null) {
				transition.UpdateTransition(to);
				transition.EndTransition();
			}
		}
	}
}
