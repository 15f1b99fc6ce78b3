/*
 * Fills one arena history row with a localized result text and a status icon color. A log entry
 * gives either defended or lost, and setNoBattle gives the "no attack" state.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
public class BattleArenaElementController : MonoBehaviour
{
    [SerializeField] tk2dTextMesh _result;
    [SerializeField] tk2dSprite _iconStatus;
    [SerializeField] tk2dUILayout _layout;

    public Color defendedColor;
    public Color lostColor;
    public Color noAttacksColor;

    public tk2dUILayout layout
    {
        get
        {
            return _layout;
        }
    }

    public void SetStatus(BattleArenaLogModel log)
    {
        setResult(log);
    }

    void setResult(BattleArenaLogModel log)
    {
        string content = string.Empty;

        // The defended flag alone picks both the localization key and the icon color.
        if(log.defended)
        {
            content = LocalizationManager.instance.Get("ui_battlearena_history_defended");
            
            _iconStatus.color = defendedColor;
        }
        else
        {
            content = LocalizationManager.instance.Get("ui_battlearena_history_lost");
            _iconStatus.color = lostColor;
        }

        _result.text = content;
        // Commit applies the changed text to the tk2d text mesh; without it the old text stays
        // visible.
        _result.Commit();
    }

    public void setNoBattle()
    {
        string content = string.Empty;
        content = LocalizationManager.instance.Get("ui_battlearena_history_noAttack");

        _iconStatus.color = noAttacksColor;
        _result.text = content;
        _result.Commit();
    }
}
