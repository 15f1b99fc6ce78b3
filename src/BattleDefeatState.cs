/*
 * Runs the defeat screen. Entering clears used visual effects and shows a defeat dialog whose
 * showAction completes the state's entry. Giving up saves stats and sends a loss result for the
 * current map level type, logging analytics when the reply has no error. It then shows a
 * call-to-action dialog whose back button leads to the map scene. Reviving counts the continue,
 * logs it, heals the player, refills skills and returns to battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using BridaFen.Common.Singleton;
using static ServerUtilities;
using UnityEngine;

public class BattleDefeatState : BattleState
{
	public override BattleStateType type { get { return BattleStateType.Defeat; } }

	protected override void EnterPrimitive(BattleState from, Action<Exception> callback)
	{
		VFXFactory.ClearUsedVFX();

		ShowDefeatDialog( () => { if ( callback != null ) callback( null ); } );
	}

	private void SendBattleResult( Action<PuzzleEndResponse> callback )
	{
		StartCoroutine( SendBattleResultCoroutine( callback ) );
	}

	private IEnumerator SendBattleResultCoroutine( Action<PuzzleEndResponse> callback )
	{
		// The request callbacks set these; the loop below polls them once per frame until the
		// reply arrives.
		bool requestDone = false;
		PuzzleEndResponse response = null;

		switch( Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type )
		{
		case MapLevelState.Type.BattleArena:
			Singleton<SessionManager>.instance.SendBattleArenaResult( false, null, string.Empty, ( PuzzleEndResponse resp ) =>
			{
				Log.InfoNoTrace( "Got the response from BattleArena result" );
				response = resp;
				requestDone = true;
			} );
			break;
		case MapLevelState.Type.DailyDungeon:
			Singleton<SessionManager>.instance.SendDailyDungeonMatchResult( false, null, string.Empty, ( PuzzleEndResponse resp ) =>
			{
				Log.InfoNoTrace( "Got the response from DailyDungeon result" );
				response = resp;
				requestDone = true;
			} );
			break;
		case MapLevelState.Type.DungeonEvent:
			Singleton<SessionManager>.instance.SendDungeonMatchResult( false, null, string.Empty, ( PuzzleEndResponse resp ) =>
			{
				Log.InfoNoTrace( "Got the response from DungeonEvent result" );
				response = resp;
				requestDone = true;
			} );
			break;
		default:
			// Map level types with no result request finish at once with a null response.
			response = null;
			requestDone = true;
			break;
		}

		while( !requestDone )
		{
			yield return null;
		}

		if( callback != null )
		{
			callback( response );
		}
	}

	private void ShowDefeatDialog( Action callback )
	{
		IList<BaseReward> rewards = this.data.player.pendingRewards;
		var dialogModel = BBDefeatDialogController.CreateDataModel( 
			this.controller.controller.playerManager.waveCurrent, 
			this.controller.controller.playerManager.waveCount, 
			rewards, 
			OnGiveUp, 
			OnRevive );
		// The state's entry callback runs as the dialog's showAction.
		dialogModel.showAction = callback;
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dialogModel, null);
	}

	private void ShowDefeatCallToActionDialog()
	{
		// Back closes this dialog and leaves for the map scene.
		Action pressBack = () => { 
			HeavySingleton<BBFrontend>.instance.PopDialog(null);
			this.GoBackToMapScene();
		};
		var dialogModel = BBDefeatCallToAction.CreateDataModel(
			() => { HeavySingleton<BBFrontend>.instance.hud.gameObject.SendMessage( "OpenGacha" ); },
			() => { HeavySingleton<BBFrontend>.instance.hud.gameObject.SendMessage( "OpenDeck" ); },
			() => { HeavySingleton<BBFrontend>.instance.hud.gameObject.SendMessage( "OpenEvolution" ); },
			pressBack
		);
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dialogModel, null);
	}

	private void OnGiveUp(Action<PuzzleEndResponse> callback)
	{
		GameStats.GamePlayStatsController.PuzzleStats.FinishSample();
		GameStats.GamePlayStatsController.SaveStats();

		// The caller's callback runs first. Analytics need a response without error, while the
		// call-to-action dialog is shown in every case, including a null response.
		SendBattleResult( ( PuzzleEndResponse r ) =>
						{ 
							if( callback != null )
							{
								callback( r );	
							}
							
							if( r != null && r.error == null )
							{
								this.controller.controller.BBAnalyticsBattleEndLog( false, data.puzzleBattle, r.rewards );
								this.controller.controller.puzzleController.TriggerAnalytics();
							}
							
							ShowDefeatCallToActionDialog();
						} );
	}

	private void OnRevive(Action callback)
	{
		// Incremented before logging, so the first revive logs continue_id 1.
		data.puzzleBattle.continueCount++;

		BBAnalyticsContinueLog();

		data.player.RestoreHealth();
		data.player.MaxSkills();
		this.controller.GoToBattle( this.data, callback );
	}

	private void GoBackToMapScene()
	{
		Holoville.HOTween.HOTween.Kill();

		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.BBMapScene);
	}

	private void BBAnalyticsContinueLog()
	{
		StringJSONHelper json = new StringJSONHelper();
		json[ "battle_id" ] = Singleton<UserProfileManager>.instance.UserProfile.battleId;
		json[ "continue_id" ] = data.puzzleBattle.continueCount;
		json[ "wave_num" ] = this.controller.controller.playerManager.waveCount;

		int i = 0;
		// Each of the opponent's remaining units gets its own key: two units give remaining_char0
		// and remaining_char1.
		foreach( UnitController unit in this.controller.controller.playerManager.opponent.remainingUnits )
		{
			json[ "remaining_char" + i++ ] = unit.model.ID;
		}

		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog( "CONTINUE", json );
	}
}
