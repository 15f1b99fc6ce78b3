using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;

/// <summary>
/// Brings the game online, one step after the other: the local game data, the login to the
/// server, the metadata update and the player profile. Each step is a State; ExecuteOnState runs
/// an action when a state is reached (at once if it is the current one).
/// </summary>
public class InitializationManager : Singleton<InitializationManager>
{
	public enum State {
		None,
		LoadingLocalData,
		Connecting,
		UpdatingMetadata,
		LoadingProfile,
		OnlineReady
	}

	/// <summary>
	/// Set by the splash scene on the first launch, when the intro plays.
	/// </summary>
	public static bool FirstPlay = false;

	private State _currentState = State.None;
	private Dictionary<State, List<Action>> _pendingActions = new Dictionary<State, List<Action>>();

	public State CurrentState {
		get { return _currentState; }
		private set {
			_currentState = value;
			Log.InfoNoTrace(">>>InitializationManager.CurrentState:: = {0}", value);

			// The actions are taken off before they run, so one that asks for the same state again
			// is kept for the next time that state is reached.
			List<Action> actions;
			if (_pendingActions.TryGetValue(value, out actions)) {
				_pendingActions.Remove(value);
				foreach (Action action in actions) {
					action();
				}
			}
		}
	}

	void Start() {
		StartCoroutine(Initialize());
	}

	public void ExecuteOnState(State state, Action action) {
		if (_currentState == state) {
			action();
			return;
		}
		List<Action> actions;
		if (!_pendingActions.TryGetValue(state, out actions)) {
			actions = new List<Action>();
			_pendingActions.Add(state, actions);
		}
		actions.Add(action);
	}

	/// <summary>
	/// Goes through the steps again from the start: a new login, metadata update and profile.
	/// Actions still waiting for a state are kept.
	/// </summary>
	public void Restart() {
		Log.InfoNoTrace(">>>InitializationManager.Restart::");
		StopAllCoroutines();
		_currentState = State.None;
		SceneTransitionManager.ClearHistory();
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize() {
		// The bundled or saved game data first, so the modules answer before the server does.
		CurrentState = State.LoadingLocalData;
		if (GameDataModelController.CurrentDataState < GameDataModelControllerDataState.Assigned) {
			GameDataModelController.LoadMetadata();
			while (GameDataModelController.CurrentDataState < GameDataModelControllerDataState.Assigned) {
				yield return null;
			}
		}

		CurrentState = State.Connecting;
		bool connected = false;
		SessionManager.instance.Init(() => connected = true);
		while (!connected) {
			yield return null;
		}

		CurrentState = State.UpdatingMetadata;
		bool updated = false;
		GameDataModelController.UpdateMetadata(() => updated = true);
		while (!updated) {
			yield return null;
		}

		// The login answer carries the profile; SessionManager applies it once the metadata is up
		// to date.
		CurrentState = State.LoadingProfile;
		yield return StartCoroutine(UserProfileManager.instance.WaitForUserProfile());

		CurrentState = State.OnlineReady;
	}
}
