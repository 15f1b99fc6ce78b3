/*
 * Debug scene driven by immediate-mode GUI buttons. One button initializes the frontend and user
 * profile; after that, Next and Previous step through every character model by pushing a character
 * info dialog for each. When a dialog has loaded, the main skill's caster effect is placed beside
 * the dialog's sprite and replayed, and each skill effect's target VFX is spawned in a row near
 * the "Skill" object on a repeating loop. Other buttons clear the remote texture caches or
 * download and cache the face, big face and pedestal sprites of all characters. models and
 * characterIndex are shared by the buttons and the load callback.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Animations.Player.Base;
using BridaFen.Common.Singleton;
using BridaFen.Utils.FPS;
using GameDataModel;
using GameDataModel.Models;
using LCD;
using UnityEngine;

public class DebugSceneController : MonoBehaviour
{
    [SerializeField] float buttonWidth = 200;
    [SerializeField] float buttonHeight = 35;

    List<GameCharacterModel> models;
    /// <summary>
    /// -1 means no character is shown yet, so the first Next shows index 0.
    /// </summary>
    int characterIndex = -1;

    /// <summary>
    /// When true, only the Fold button is drawn.
    /// </summary>
    bool collapse;

    /// <summary>
    /// Reference resolution that the serialized button sizes are meant for.
    /// </summary>
    private Vector2 targetScreen = new Vector2(960, 640);
    UserProfile _profile;

    void Awake()
    {
        // Scales each size by screen size over the reference; for example, a 1920x1280 screen
        // turns 200x35 into 400x70. The division is in float because targetScreen is a float
        // vector.
        buttonWidth = buttonWidth * (Screen.width / targetScreen.x);
        buttonHeight = buttonHeight * (Screen.height / targetScreen.y);

        FPSMeter.Instantiate();
    }

    void OnGUI()
    {
        GUILayout.BeginVertical();
        if(GUILayout.Button("Fold =" + collapse, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            collapse = !collapse;

        if(!collapse)
        {
            if(GUILayout.Button("Initialize", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                Singleton<LCDController>.Instantiate();
                BBFrontend.instance.Initialize(null);
                InitializationManager.Instantiate();
                // Profile and models are only read once initialization reaches the online ready
                // state; until then models stays null and Next and Previous are not drawn.
                InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, setUserProfile);
            }
            if(models != null)
            {
                if(GUILayout.Button("Next", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    // Stops at the last model. The current dialog is popped before the next one is
                    // pushed with onCharacterLoaded as its callback.
                    if(characterIndex + 1 < models.Count)
                    {
                        characterIndex += 1;
                        BBFrontend.instance.PopDialog();
                        UserCharacter uc = new UserCharacter();
                        uc.SetCharacterDM(models[characterIndex].Id);
                        BBCharacterInfoDialog.DataModel model = BBCharacterInfoDialog.CreateDataModel(_profile, uc);

                        BBFrontend.instance.PushFrontendDialog(model, onCharacterLoaded);
                    }
                }

                if(GUILayout.Button("Previous", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    // Stops at index 0, so Previous before any Next does nothing.
                    if(characterIndex - 1 >= 0)
                    {
                        characterIndex -= 1;
                        BBFrontend.instance.PopDialog();
                        UserCharacter uc = new UserCharacter();
                        uc.SetCharacterDM(models[characterIndex].Id);
                        BBCharacterInfoDialog.DataModel model = BBCharacterInfoDialog.CreateDataModel(_profile, uc);

                        BBFrontend.instance.PushFrontendDialog(model, onCharacterLoaded);
                    }
                }
            }

            // Only this button is tinted red, because the previous color is restored right after
            // it.
            Color c = GUI.color;
            GUI.color = Color.red;
            if(GUILayout.Button("Clear Secondary Cache", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                RemoteTextureCache.CleanUnused();
                RemoteTextureCache.CleanSecondaryCache();
            }
            GUI.color = c;

            if(GUILayout.Button("Download All Sprites", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                // Loads the model list on demand, so these buttons do not depend on the online
                // ready callback having run.
                if (models == null) {
                    models = GameDataModelController.Character.GetAllModels();
                }
                for (int i = 0; i < models.Count; i++)
                {
                    // Three sprite URLs per character, one for each sprite type.
                    RemoteTextureCache.DownloadAndSave(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.Face));
                    RemoteTextureCache.DownloadAndSave(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.FaceBig));
                    RemoteTextureCache.DownloadAndSave(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.Pedestal));
                }
            }

            if(GUILayout.Button("Cache All Sprites", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                if (models == null) {
                    models = GameDataModelController.Character.GetAllModels();
                }
                for (int i = 0; i < models.Count; i++)
                {
                    RemoteTextureCache.CacheThis(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.Face));
                    RemoteTextureCache.CacheThis(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.FaceBig));
                    RemoteTextureCache.CacheThis(RemoteSpriteLoader.GetSpriteURL(models[i].Id, SpriteLoader.Type.Pedestal));
                }
            }
        }
        GUILayout.EndVertical();
    }

    private void setUserProfile()
    {
        _profile = UserProfileManager.instance.UserProfile;
        models   = GameDataModelController.Character.GetAllModels();
    }

    private void onCharacterLoaded(DialogController controller){
        // Uses the character at characterIndex, which Next or Previous set before pushing the
        // dialog.
        if(models[characterIndex].MainSkill != null)
        {
            if(!string.IsNullOrEmpty(models[characterIndex].MainSkill.CasterVfx))
            {
                // The caster effect takes the sprite's layer and parent so it is drawn with it,
                // then it is moved 5 units along negative z from the parent's origin.
                RemoteSpriteLoader sprite = controller.gameObject.FindComponent<RemoteSpriteLoader>();
                GameObject caster = BridaFen.Common.Singleton.HeavySingleton<VFXFactory>.instance.GetCasterVFXInstance(models[characterIndex].MainSkill.CasterVfx);
                caster.SetLayerRecursively(sprite.gameObject.layer);
                caster.transform.parent = sprite.transform.parent;
                caster.transform.Zero();
                caster.transform.localPosition = caster.transform.localPosition.AddZ(-5);

                BaseAnimatorPlayer animPlayer = caster.FindComponent<BaseAnimatorPlayer>();

                StartCoroutine(playAnimation(animPlayer));
            }

            List<GameSkillEffectModel> effects = models[characterIndex].MainSkill.SkillEffects;
            // Found by name; if no such object exists, skillArea is null and the loop ends at
            // once.
            GameObject skillArea = GameObject.Find("Skill");
            StartCoroutine(playTargetAnimation(skillArea, effects));
        }
    }

    private IEnumerator playAnimation(BaseAnimatorPlayer basePlayer)
    {
        // Unity's null check ends the loop once the player's object has been destroyed.
        while (basePlayer != null)
        {
            yield return CommonWaitForSeconds.waitThree;
            basePlayer.PlayFirst();
        }
    }

    /// <summary>
    /// Repeats every waitThree while the skill area exists, spawning each target effect in turn.
    /// </summary>
    private IEnumerator playTargetAnimation(GameObject skillArea, List<GameSkillEffectModel> effects)
    {
        while (skillArea != null)
        {
            if(effects != null)
            {
                for(int i = 0; i < effects.Count; i++)
                {
                    // Effects without an apply VFX name leave their slot empty.
                    if(!string.IsNullOrEmpty(effects[i].ApplyVfx))
                    {
                        GameObject targetFX = BridaFen.Common.Singleton.HeavySingleton<VFXFactory>.instance.GetTargetVFXInstance(effects[i].ApplyVfx);
                        targetFX.SetLayerRecursively(skillArea.layer);
                        targetFX.transform.parent = skillArea.transform.parent;
                        targetFX.transform.Zero();
                        // Effects are spaced 140 units apart on x at a fixed y of -185; for
                        // example, the third effect (i = 2) goes to x 280.
                        targetFX.transform.localPosition = new Vector3(i * 140, -185, -5);

                        BaseDamageFX player = targetFX.FindComponent<BaseDamageFX>();
                        player.ShowDamage();
                    }
                }
            }

            yield return CommonWaitForSeconds.waitThree;
        }
    }
}
