using BridaFen.Common.Singleton;
using GameDataModel;
using UnityEngine;

/// <summary>
/// Shows the number of gacha keys the player owns on the gacha button.
/// </summary>
public class BBGachaButton : MonoBehaviour
{
    [SerializeField]
    private GameObject keyCountContainer;
    
    [SerializeField]
    private tk2dTextMesh keyCountLabel;

    private UserProfile observedProfile;

    #region Component
    private void Start()
    {
        // The key count depends on the online profile and item data, so setup waits for the
        // OnlineReady state.
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            InitializeGachaButton();
        });
    }

    private void OnDestroy()
    {
        if (observedProfile != null)
        {
            observedProfile.notifyItemChange -= onUpdate;
        }
    }
    #endregion Component

    #region Initialization and Observation
    private void InitializeGachaButton()
    {
        onUpdate();
        StartObservation();
    }

    private void StartObservation()
    {
        // The handler is removed in OnDestroy, so the profile does not keep a reference to this
        // button after it is destroyed.
        observedProfile = Singleton<UserProfileManager>.instance.UserProfile;
        observedProfile.notifyItemChange += onUpdate;
    }
    #endregion Initialization and Observation

    #region Updating the key count label text
    private void onUpdate()
    {
        var userProfile = Singleton<UserProfileManager>.instance.UserProfile;
        var keyItemModel = GameDataModelController.Item.GetModel(GameDataModelController.Constant.GachaKey);
        // A missing key item model counts as zero keys, which hides the counter instead of
        // failing.
        int count = keyItemModel != null ? userProfile.GetItemQuantity(keyItemModel.Id) : 0;
        if (count > 0)
        {
            keyCountContainer.SetActive(true);
            keyCountLabel.text = count.ToString();
        }
        else
        {
            keyCountContainer.SetActive(false);
        }
    }
    #endregion Updating the key count label text
}
