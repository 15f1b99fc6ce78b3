/*
 * On Awake, fills four labels with build details: the environment name (hiding that label in
 * Production), the build hash, the client version and build number joined by a dot, and the game
 * data version.
 */
using UnityEngine;

public class BuildInfoLabels : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _environmentLabel;

    [SerializeField]
    private tk2dTextMesh _hashLabel;

    [SerializeField]
    private tk2dTextMesh _versionLabel;

    [SerializeField]
    private tk2dTextMesh _gameDataVersionLabel;

    private void Awake()
    {
        if (AppConfig.currentEnvironmentType != AppConfig.EnvironmentType.Production)
        {
            _environmentLabel.text = "Environment: " + AppConfig.currentEnvironmentType;
        }
        else
        {
            _environmentLabel.gameObject.SetActive(false);
        }

        _hashLabel.text = "Hash: " + AppConfig.buildHash;
        _versionLabel.text = "Version: " + AppConfig.ClientVersion + "." + AppConfig.buildNumber;
        _gameDataVersionLabel.text = "Game Data: " + GameDataModel.GameDataModelController.Version;
    }
}
