/*
 * Debug view that shows one character model. It loads the face, big face and pedestal sprites by
 * model id and writes the general stats and the attack and main skill details into text meshes. A
 * skill group is hidden when that skill is missing. Display also restarts a looping coroutine that
 * spawns the main skill's caster effect on the pedestal again and again.
 */
using System.Collections;
using GameDataModel.Models;
using UnityEngine;

public class DebugFullCharacterView : MonoBehaviour
{
    [SerializeField] RemoteSpriteLoader _face;
    [SerializeField] RemoteSpriteLoader _faceBig;
    [SerializeField] RemoteSpriteLoader _pedestal;
    [SerializeField] tk2dTextMesh _general;
    [SerializeField] GameObject _skillGroup;
    [SerializeField] tk2dTextMesh _skill1;
    [SerializeField] GameObject _attackGroup;
    [SerializeField] tk2dTextMesh _attack1;

    GameCharacterModel currentCharModel;

    public void Display(GameCharacterModel model)
    {
        // Stopped by name because it is started by name below, so switching characters does not
        // leave two loops running.
        StopCoroutine("playVFX");
        currentCharModel = model;
        _face.LoadAsset(SpriteLoader.Type.Face, model.Id);
        _faceBig.LoadAsset(SpriteLoader.Type.FaceBig, model.Id);
        _pedestal.LoadAsset(SpriteLoader.Type.Pedestal, model.Id);

        string text = string.Empty;
        text += model.Name + "\n";
        text += model.ShortName + "\n";
        text += model.Description + "\n";
        text += model.Class + "\n";
        text += model.UnitRarity + "\n";
        // Current and maximum values are joined as current/max, for example 80/100.
        text += model.Hp + "/" + model.MaxHp + "\n";
        text += model.Power + "/" + model.MaxPower + "\n";
        text += model.MaxLevel + "\n";
        text += model.Stars + "/" + model.MaxStars;

        _general.text = text;
        _general.Commit();

        if(model.AttackSkill != null)
        {
            _attackGroup.SetActive(true);
            GameSkillModel skill = model.AttackSkill;
            string content = string.Empty;
            content += skill.Name + "\n";
            content += skill.Description + "\n";
            content += skill.CasterVfx + "\n";
            content += skill.CounterMeter + "\n";
            _attack1.text = content;
            _attack1.Commit();
        }
        else
            _attackGroup.SetActive(false);

        if(model.MainSkill != null)
        {
            _skillGroup.SetActive(true);
            GameSkillModel skill = model.MainSkill;
            string content = string.Empty;
            content += skill.Name + "\n";
            content += skill.Description + "\n";
            content += skill.CasterVfx + "\n";
            content += skill.CounterMeter + "\n";
            _skill1.text = content;
            _skill1.Commit();
        }
        else
            _skillGroup.SetActive(false);


        // Starting it runs the first pass at once, so the effect appears as soon as the character
        // is displayed.
        StartCoroutine( "playVFX" );
    }

    public IEnumerator playVFX()
    {
        while (true)
        {
            // Reads currentCharModel on every pass; characters without a main skill or caster VFX
            // name only wait.
            if(currentCharModel.MainSkill != null && !string.IsNullOrEmpty(currentCharModel.MainSkill.CasterVfx))
            {
                GameObject caster = BridaFen.Common.Singleton.HeavySingleton<VFXFactory>.instance.GetCasterVFXInstance(currentCharModel.MainSkill.CasterVfx);
                caster.transform.parent = _pedestal.transform;
                caster.transform.Zero();
                // Each spawned effect is destroyed after 3 seconds, so instances are removed
                // rather than accumulating under the pedestal.
                Destroy(caster, 3);
            }
            yield return CommonWaitForSeconds.waitThree;
        }
    }
}
