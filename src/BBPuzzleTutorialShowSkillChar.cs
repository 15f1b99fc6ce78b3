/*
 * A tutorial dialog that, when shown, fills its text from the localized skill tutorial string,
 * loads the tutor's face sprite and then runs the base dialog show. Clicking it plays a sound and
 * closes it.
 */
using System.Collections;
using UnityEngine;
using GameDataModel;

public class BBPuzzleTutorialShowSkillChar : DialogController {
    private const string defaultAvatarImg = "9999999";

    [SerializeField]
    private tk2dTextMesh dialogTextMesh;
    [SerializeField]
    private RemoteSpriteLoader tutorialTutorSpriteLoader;

    public new MyDataModel model {
        get { return base.model as MyDataModel; }
    }

    protected override IEnumerator ShowPrimitive(bool animate) {
        dialogTextMesh.text = BridaFen.Common.Singleton.Singleton<LocalizationManager>.instance.Get("ui_tutorial_skill_counter1");
        // Commit pushes the new text to the mesh before the base show animation starts.
        dialogTextMesh.Commit();
        tutorialTutorSpriteLoader.LoadAsset(SpriteLoader.Type.Face, defaultAvatarImg, null);

        yield return StartCoroutine(base.ShowPrimitive(animate));
    }

    protected override IEnumerator HidePrimitive(bool animate) {
        yield return StartCoroutine(base.HidePrimitive(animate));
    }

    /// <summary>
    /// Plays the dismiss sound, then asks the frontend to pop the dialog.
    /// </summary>
    public void onClick() {
        AudioController.PlaySFX(SFXClipType.DismissText);
        BridaFen.Common.Singleton.HeavySingleton<BBFrontend>.instance.PopDialog(null);
    }

    /// <summary>
    /// Model that tags this dialog with its own dialog type and no splitter. The model property
    /// above casts the base model to this type.
    /// </summary>
    public class MyDataModel : DataModel {
        public override DialogType type {
            get { return DialogType.BBPuzzleTutorialShowSkillChar; }
        }
        public override DialogSplitterType splitter {
            get { return DialogSplitterType.None; }
        }
    }
}
