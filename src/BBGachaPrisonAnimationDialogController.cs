/*
 * Plays a rarity-specific reveal for a newly obtained character and then closes itself.
 * Initialization builds the portrait, attaches its sprite to a Spine attachment and hides it.
 * Showing starts the background and foreground Spine animations, reveals the portrait after one
 * frame, plays a sound and waits for both animations to complete before popping the dialog.
 */
using System.Collections;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using UnityEngine;

public class BBGachaPrisonAnimationDialogController : DialogController
{
    [SerializeField]
    private BBCharacterPortraitController _character;
    [SerializeField]
    private SkeletonAnimation _backgroundAnimation;
    [SerializeField]
    private SkeletonAnimation _foregroundAnimation;
    [SerializeField]
    private string[] _rarityAnimations;

    public static BBGachaPrisonAnimationDialogController.DataModel CreateDataModel(UserProfile profile, UserCharacter character)
    {
        return new BBGachaPrisonAnimationDialogController.DataModel() { profile = profile, character = character };
    }

    public new BBGachaPrisonAnimationDialogController.DataModel model
    {
        get { return base.model as BBGachaPrisonAnimationDialogController.DataModel; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());
        bool characterDone = false;

        // The portrait initializes asynchronously, so its callback sets the flag that the wait
        // loop below polls; the callback also binds the portrait sprite to the Spine attachment so
        // it follows the animation.
        this._character.Initialize(BBCharacterPortraitController.CreateDataModel(this.model.profile, this.model.character), delegate(AbstractViewController<BBCharacterPortraitController.DataModel> c)
        {
            tk2dSpineAttachment attach = c.GetComponent<tk2dSpineAttachment>();
            attach.sprite = _character.portraitSprite;
            this.AddView(c);
            characterDone = true;
        });
        
        if (_backgroundAnimation != null)
        {
            // The returned state data is discarded; the call only touches the skeleton data before
            // the show step uses it.
            _backgroundAnimation.skeletonDataAsset.GetAnimationStateData();
        }

        if (_foregroundAnimation != null)
        {
            _foregroundAnimation.skeletonDataAsset.GetAnimationStateData();
        }

        while (!characterDone)
        {
            yield return null;
        }

        // The portrait and rarity badge stay hidden until ShowPrimitive has started the
        // animations.
        _character.SetRendererEnabled(_character.portraitSprite.renderer, false);
        _character.RaritySprite.gameObject.SetActive(false);
    }

    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));

        bool backgroundAnimationDone = false;

        // A missing skeleton or name table counts as already finished, so the wait loop at the end
        // cannot stall on it.
        if (_backgroundAnimation != null && _rarityAnimations != null)
        {
            _backgroundAnimation.state.Complete += delegate { backgroundAnimationDone = true; };
            // The rarity's integer value picks the animation, e.g. a rarity whose value is 2 plays
            // _rarityAnimations[2].
            _backgroundAnimation.AnimationName = _rarityAnimations[(int)this.model.character.rarity];
        }
        else
        {
            backgroundAnimationDone = true;
        }

        bool foregroundAnimationDone = false;

        if (_foregroundAnimation != null && _rarityAnimations != null)
        {
            _foregroundAnimation.state.Complete += delegate { foregroundAnimationDone = true; };
            _foregroundAnimation.AnimationName = _rarityAnimations[(int)this.model.character.rarity];
        }
        else
        {
            foregroundAnimationDone = true;
        }

        // yielding until the end of frame so the gacha spine utility can set the
        //      sprite visibility in the first update; before showing the sprites.
        yield return new WaitForEndOfFrame();

        _character.SetRendererEnabled(_character.portraitSprite.renderer, true);
        _character.RaritySprite.gameObject.SetActive(true);

        playGachaSound(this.model.character.rarity);

        // The dialog pops itself only after both Complete handlers have fired.
        while (!backgroundAnimationDone || !foregroundAnimationDone)
        {
            yield return null;
        }

        BBFrontend.instance.PopDialog();
    }

    void playGachaSound(CharacterRarity rarity)
    {
        switch (rarity)
        {
            case CharacterRarity.COMMON:
                AudioController.PlaySFX(SFXClipType.GachaCommon);
                break;
            case CharacterRarity.UNCOMMON:
                AudioController.PlaySFX(SFXClipType.GachaUncommon);
                break;
            case CharacterRarity.RARE:
                AudioController.PlaySFX(SFXClipType.GachaRare);
                break;
            // Any rarity not listed above plays the rare sound.
            default:
                AudioController.PlaySFX(SFXClipType.GachaRare);
                break;
        }
    }

    public class DataModel : DialogController.DataModel
    {
        public UserProfile profile;
        public UserCharacter character;

        public override DialogType type
        {
            get { return DialogType.BBGachaPrisonAnimationDialog; }
        }

        public override DialogSplitterType splitter
        {
            get { return DialogSplitterType.Solid; }
        }
    }
}
