/*
 * Shows a badge with the number of evolvable characters in the user's inventory once the online
 * initialization state is reached, and refreshes it whenever the profile reports an evolvable
 * change.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
using System.Collections.Generic;

public class BBEvolveButton : MonoBehaviour {

	[SerializeField] GameObject readyToEvoCountContainer;
	[SerializeField] tk2dTextMesh readyToEvoLabel;

	private UserProfile observedProfile;

	void Start() {
		// 初期化完了後に始める。
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, delegate() {
			InitializeEvolveButton();
		});
	}

	private void InitializeEvolveButton() {
		// この時点でprofleはある。
		onUpdate();
		StartObservation();
	}
	
	private void StartObservation() {
		// The handler is removed in OnDestroy, so the profile drops its reference to this button.
		observedProfile = UserProfileManager.instance.UserProfile;
		observedProfile.notifyEvolvableChange += onUpdate;
	}

	void OnDestroy() {
		if (observedProfile != null) {
			observedProfile.notifyEvolvableChange -= onUpdate;
			observedProfile = null;
		}
	}

	private void onUpdate() {
		// Reads the manager's current profile on each update rather than the stored
		// observedProfile.
		var profile = UserProfileManager.instance.UserProfile;
		// 進化リスト数を取得
		var count = getEvolvableCardsCount(profile, UserProfileManager.instance.UserProfile.characterInventory);
		// A count of zero hides the whole badge instead of showing 0.
		if (count > 0)
		{
			readyToEvoCountContainer.SetActive(true);
			readyToEvoLabel.text = count.ToString();
		}
		else 
		{
			readyToEvoCountContainer.SetActive(false);
		}
	}
	
	// 進化一覧数を取得する。
	private int getEvolvableCardsCount(UserProfile profile, Dictionary<string, UserCharacter> characterDict) {
		int count = 0;
		foreach (UserCharacter character in characterDict.Values)
		{
			// Counts characters that pass IsEvolvable and whose id is also a key in the profile's
			// inventory.
			if (character.IsEvolvable(profile, false) && profile.characterInventory.ContainsKey(character.id))
			{
				count++;
			}
		}
		return count;
	}
}
