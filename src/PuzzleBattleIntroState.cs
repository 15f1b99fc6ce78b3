/*
 * Intro phase of the puzzle-battle flow. Depending on a stored preference, it either plays a
 * character intro animation, which removes a black overlay when it finishes, or skips it and
 * removes the overlay after a delay. Meanwhile it sends the battle controller to idle and the
 * player manager to intro, and waits for all three to finish. It then reports the result and moves
 * the scene controller on to the puzzle phase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.Models;
using BridaFen.Common.Singleton;

public class PuzzleBattleIntroState : PuzzleBattleState 
{
    [SerializeField]
    private GameObjectInstantiator _introAnimation;
    
    [SerializeField]
    private GameObject _blackOverlay;

    [SerializeField]
    private float _blackDelay = 0.5f;

    public PuzzleBattleIntroState() : base()
    {

    }
    
    public override PuzzleBattleStateType type
    {
        get
        {
            return PuzzleBattleStateType.Intro;
        }
    }
    
    protected override void EnterPrimitive(PuzzleBattleState from, Action<Exception> callback)
    {
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
    }
    
    private IEnumerator EnterPrimitiveCoroutine(PuzzleBattleState from, Action<Exception> callback)
    {
        bool animationFinished = false;
        bool showIntroAnimation = false;
        // The animation runs only when PUZZLE_INTRO exists and holds a value above 0; a missing
        // key or 0 skips it.
        if (PlayerPrefs.HasKey("PUZZLE_INTRO"))
        {
            showIntroAnimation = PlayerPrefs.GetInt("PUZZLE_INTRO")>0?true:false;
        }

        if (showIntroAnimation)
        {
            PlayAnimation(delegate {
                animationFinished = true;
                Destroy(_blackOverlay);
            });
            yield return CommonWaitForSeconds.waitPointOne;
        }
        else
        {
            animationFinished = true;
            // Invoke looks up ProlongBlack by name, so renaming that method breaks the overlay
            // removal. The overlay lasts _blackDelay seconds (0.5 by default), and the flow does
            // not wait for it.
            Invoke("ProlongBlack",_blackDelay);
        }


        bool battleControllerReady = false;
        
        Exception battleControllerError = null;
        
        controller.battleController.GoToIdle((Exception e) =>
        {
            battleControllerError = e;

            battleControllerReady = true;
        });

        yield return CommonWaitForSeconds.waitZero;

        bool playerManagerReady = false;

        Exception playerManagerError = null;

        controller.playerManager.GoToIntro((Exception e) =>
        {
            playerManagerError = e;

            playerManagerReady = true;
        });

        yield return CommonWaitForSeconds.waitZero;

        
        // Entry waits for the battle controller, the player manager and the animation; on the skip
        // path the animation is already marked finished.
        while (!battleControllerReady || !playerManagerReady || !animationFinished)
        {
            yield return null;
        }
        
        if (callback != null)
        {
            // A player-manager error is reported in preference to a battle-controller error.
            callback(playerManagerError != null ? playerManagerError : battleControllerError);
        }

        yield return CommonWaitForSeconds.waitZero;

        // Nothing above stops on an error, so the move to the puzzle phase happens even after a
        // failure is reported.
        controller.GoToPuzzle(data, null);
    }

    void ProlongBlack()
    {
        Destroy(_blackOverlay);
    }

    /// <summary>
    /// Calls back at once, without animating, when the instantiator cannot instantiate or the team
    /// has fewer than three characters. Otherwise the intro controller invokes the callback when
    /// its animation finishes.
    /// </summary>
    private void PlayAnimation(Action callback)
    {
        if (!_introAnimation.CanInstantiate())
        {
            if (callback != null)
            {
                callback();
            }
            
            return;
        }
        
        // This local controller hides the state's controller property, which is why the enemy deck
        // below is read through this.controller.
        PuzzleCharacterIntroController controller = _introAnimation.GetInstanceComponent<PuzzleCharacterIntroController>();
        
        Dictionary<string, UserCharacter> _characters = Singleton<UserProfileManager>.instance.UserProfile.characterTeam;
        List<GameCharacterModel> _teamCharacters = new List<GameCharacterModel>();
        foreach(UserCharacter _character in _characters.Values){
            _teamCharacters.Add(_character.characterDM);
        }

        // Only the first three team members are shown; a team of four shows entries 0 to 2 in
        // dictionary enumeration order.
        if (_teamCharacters.Count<3)
        {
            if (callback != null)
            {
                callback();
            }
            
            return;
        }
        IList<UserCharacter> _enemyTeam = this.controller.playerManager.wavesController.currentDeck;
        controller.SetCharactersLeft(_teamCharacters[0], _teamCharacters[1], _teamCharacters[2]);
        // The enemy deck is indexed 0 to 2 without a length check, so the current wave's deck
        // needs at least three characters here.
        controller.SetCharactersRight(_enemyTeam[0].characterDM, _enemyTeam[1].characterDM, _enemyTeam[2].characterDM);
        controller.SetOnFinishCallback(callback);
        controller.Play();
    }
}
