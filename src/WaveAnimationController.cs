/*
 * Shows the banner messages between battle phases. Each public Play method fills up to three
 * localized text lines, copies them into the shadow meshes, shows the text container and plays a
 * wavePlayer clip chosen by how many lines are used. The caller's callback is kept in a single
 * field and run when a finish handler hides the text again, so starting another message before the
 * last one ends replaces the pending callback. The paint player is shown, played and hidden only
 * by the private helpers.
 */
using System;
using BridaFen.Animations.Player.Base;

using BridaFen.Common.Singleton;
using UnityEngine;

public class WaveAnimationController : MonoBehaviour
{
    [SerializeField]
    private GameObject textContainer;

    [SerializeField]
    private tk2dTextMesh firstText;

    [SerializeField]
    private tk2dTextMesh secondText;

    [SerializeField]
    private tk2dTextMesh thirdText;

    [SerializeField]
    private tk2dTextMesh firstTextShadow;

    [SerializeField]
    private tk2dTextMesh secondTextShadow;

    [SerializeField]
    private tk2dTextMesh thirdTextShadow;

    [SerializeField]
    private BaseAnimatorPlayer wavePlayer;

    [SerializeField]
    private BaseAnimatorPlayer paintPlayer;

    /// <summary>
    /// Holds one pending callback at a time; each Play method overwrites it.
    /// </summary>
    private Action onCompleteCallback;

    public void PlayBattleComplete(Action onCompleteCallback) {
        firstText.text = LocalizationManager.instance.Get("ui_shield_battle_complete");
        PlaySingleMessage(onCompleteCallback);
    }

    public void PlayEnemyTurn(Action onCompleteCallback) {
        firstText.text = LocalizationManager.instance.Get("ui_shield_enemy_turn");
        PlaySingleMessage(onCompleteCallback);
    }

    public void PlayPlayerTurn(Action onCompleteCallback) {
        firstText.text = LocalizationManager.instance.Get("ui_shield_your_turn");
        PlaySingleMessage(onCompleteCallback);
    }

    public void PlayPrepareForBattle(Action onCompleteCallback) {
        firstText.text = LocalizationManager.instance.Get("ui_shield_prepare_for_battle");
        PlaySingleMessage(onCompleteCallback);
    }

    /// <summary>
    /// Only the first line is set, so the shadows of the second and third lines copy whatever those
    /// meshes still hold. Clip index 0 is used for these one-line messages.
    /// </summary>
    private void PlaySingleMessage(Action onCompleteCallback) {
        this.onCompleteCallback = onCompleteCallback;

        firstText.Commit();
        UpdateTextShadows();

        textContainer.SetActive(true);
        wavePlayer.PlayByIndex(0);
    }

    public void PlayWave(int current, int total, Action onCompleteCallback) {
        this.onCompleteCallback = onCompleteCallback;

        firstText.text = LocalizationManager.instance.Get("ui_shield_first_wave", current, total);
        firstText.Commit();
        // A single-wave battle shows two lines with clip 1; otherwise three lines play with clip
        // 2. For example, current 1 of total 3 shows the first-wave text, the wave text and the
        // your-turn text.
        if(total == 1) {
            secondText.text = LocalizationManager.instance.Get("ui_shield_your_turn");
            secondText.Commit();

            textContainer.SetActive(true);
            wavePlayer.PlayByIndex(1);
        } else {
            secondText.text = LocalizationManager.instance.Get("ui_shield_wave", current, total);
            secondText.Commit();

            thirdText.text = LocalizationManager.instance.Get("ui_shield_your_turn");
            thirdText.Commit();

            textContainer.SetActive(true);
            wavePlayer.PlayByIndex(2);
        }

        // Shadow texts are copied here after the clip has started, from the texts set just above.
        UpdateTextShadows();
    }

    public void PlayNextWave(int current, int total, Action onCompleteCallback) {
        this.onCompleteCallback = onCompleteCallback;

        firstText.text = LocalizationManager.instance.Get("ui_shield_wave_complete", current, total);
        firstText.Commit();
        // On the last wave, e.g. current 3 of total 3, the second line reads the final-wave text
        // instead of the numbered wave text.
        if (current != total) {
            secondText.text = LocalizationManager.instance.Get("ui_shield_wave", current, total);
        } else {
            secondText.text = LocalizationManager.instance.Get("ui_shield_final_wave");
        }
        secondText.Commit();

        thirdText.text = LocalizationManager.instance.Get("ui_shield_your_turn");
        thirdText.Commit();

        UpdateTextShadows();

        textContainer.SetActive(true);
        wavePlayer.PlayByIndex(2);
    }

    /// <summary>
    /// Shadows mirror all three lines, including lines the current message did not set.
    /// </summary>
    private void UpdateTextShadows() {
        firstTextShadow.text = firstText.text;
        secondTextShadow.text = secondText.text;
        thirdTextShadow.text = thirdText.text;
    }

    private void playPaintAnimation()
    {
        paintPlayer.gameObject.SetActive(true);
        paintPlayer.PlayFirst();
    }

    /// <summary>
    /// Plays the last clip and hides the paint object only once that clip reports completion.
    /// </summary>
    private void endPaintAnimation()
    {
        paintPlayer.PlayLast(() => {
            paintPlayer.gameObject.SetActive(false);
        });
    }

    private void onPaintIn()
    {
    }

    /// <summary>
    /// onFightText, allOut and allIn all play the same light wave-transition sound.
    /// </summary>
    private void onFightText()
    {
        AudioController.PlaySFX(SFXClipType.WaveTransitionLight);
    }

    private void allOut()
    {
        AudioController.PlaySFX(SFXClipType.WaveTransitionLight);
    }

    private void allIn()
    {
        AudioController.PlaySFX(SFXClipType.WaveTransitionLight);
    }

    /// <summary>
    /// Hides the text, stops and hides the paint animation, then runs the stored callback if there
    /// is one.
    /// </summary>
    private void onAnimationFinish()
    {
        textContainer.SetActive(false);
        paintPlayer.Stop();
        paintPlayer.gameObject.SetActive(false);
        
        if(onCompleteCallback != null)
            onCompleteCallback();
    }

    /// <summary>
    /// Hides the same objects as onAnimationFinish but does not call Stop on the paint player.
    /// </summary>
    private void onBattleCompleteAnimationFinish() {
        textContainer.SetActive(false);
        paintPlayer.gameObject.SetActive(false);

        if(onCompleteCallback != null)
            onCompleteCallback();
    }
}
