/*
 * On Awake, shows the current profile's nickname after a "UserName : " prefix.
 */
using UnityEngine;

public class UserNameLabel : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _userNameLabel;

    void Awake()
    {
        _userNameLabel.text = "UserName : " + UserProfileManager.instance.UserProfile.nickname;
    }
}
