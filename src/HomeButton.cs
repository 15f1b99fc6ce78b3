/*
 * Pushes the configured home scene when the button is clicked.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour
{
    protected void Awake()
    {
    }

    private void Update()
    {
    }

    private void OnClick()
    {
        SceneTransitionManager.PushToScene(AppConfig.homeScene);
    }
}
