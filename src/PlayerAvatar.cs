/*
 * Shows the current user's thumbnail on the attached remote-texture sprite. If the profile already
 * exists, Awake loads it at once; otherwise it waits for the profile manager's Updated event and
 * loads from the profile that event carries.
 */
using UnityEngine;
using GameDataModel.Models;
using BridaFen.Common.Singleton;

public class PlayerAvatar : MonoBehaviour {

	private TK2DRemoteTexture sprite;
    
    [SerializeField]
    private float fbPictureScaleX = 4f;
    [SerializeField]
    private float fbPictureScaleY = 4f;
	// Use this for initialization
	void Awake(){
		sprite = gameObject.GetComponent<TK2DRemoteTexture>();
		if (Singleton<UserProfileManager>.instance.UserProfile != null)
        {
			sprite.LoadImage(Singleton<UserProfileManager>.instance.UserProfile.thumbnail);
            if (FB.IsLoggedIn)
            {
                // The scale is applied only when a profile existed at Awake and FB.IsLoggedIn is
                // true; the deferred path through startLoading never rescales.
                transform.SetScale(fbPictureScaleX, fbPictureScaleY, 1f);
            }
        }
		else
        {
            Singleton<UserProfileManager>.instance.Updated += startLoading;
        }

	}

    void startLoading(UserProfile newUserProfile)
    {
        sprite.LoadImage(newUserProfile.thumbnail);
        // Unsubscribing after the first update means later profile updates do not reload the
        // image.
        Singleton<UserProfileManager>.instance.Updated -= startLoading;
	}
}
