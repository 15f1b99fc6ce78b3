/*
 * Preloads the asset bundles behind every battle background named by dungeon waves, battle arenas
 * and enemy party pools, and places or slides backgrounds under this object. SetBattleBackground
 * swaps the background in place. ScrollBattleBackground loads the next background one xOffset to
 * the right, then Update slides this object left along the curve, carrying botUnitsTransform with
 * it. When the slide ends, Update destroys the old background, promotes the new one, resets
 * positions and fires the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataModel;
using GameDataModel.Models;
using System;
using BridaFen.Common.Singleton;

/// <summary>
/// Battle background controller.
/// </summary>
public class BattleBackgroundController : AbstractViewController<BattleBackgroundController.DataModel>
{
    public class DataModel : ViewModel
    {
    }

    [SerializeField] AnimationCurve waveTransitionAnimation;
    [SerializeField] GameObject editorBackground;
    [SerializeField] Transform botUnitsTransform;

    GameObject currentBackground;
    GameObject newBackground;
    float time;
    bool animating;
    Action doneAnimatingCallback;
    float xOffset = 1136.5f;
    float velocity = 0.6f;
    float endTime = 1f;

    public static void PreloadAll()
    {
        // A set, so a bundle shared by several waves, arenas or pools is requested once.
        var ids = new HashSet<string>();
        var dungeoonWaves = GameDataModelController.DungeonWave.GetAllModels();

        for (int i = 0; i < dungeoonWaves.Count; i++)
        {
            if (!ids.Contains(dungeoonWaves[i].BgPrefabId))
            {
                ids.Add(dungeoonWaves[i].BgPrefabId);
            }
        }


        var battleArenas = GameDataModelController.BattleArena.GetAllModels();

        for (int i = 0; i < battleArenas.Count; i++)
        {
            if (!ids.Contains(battleArenas[i].BgPrefabId))
            {
                ids.Add(battleArenas[i].BgPrefabId);
            }
        }


        var enemyPartyPool = GameDataModelController.EnemyPartyPool.GetAllModels();

        for (int i = 0; i < enemyPartyPool.Count; i++)
        {
            if (!ids.Contains(enemyPartyPool[i].BgPrefabId))
            {
                ids.Add(enemyPartyPool[i].BgPrefabId);
            }
        }

        foreach (string id in ids)
        {
            // Empty ids mean no background and are skipped.
            if (id.Length <= 0)
            {
                continue;
            }

            GamePrefabModel prefabModel = GameDataModelController.Prefab.GetModel(id);
            GameAssetBundleModel assetBundleModel = GameDataModelController.AssetBundle.GetModel(prefabModel.AssetBundleId);

            // Loads start without waiting for them to finish, and only a failure is logged.
            AssetBundleManager.instance.LoadAssetBundle(assetBundleModel, (Exception e, AssetBundleManager.IAssetBundleReference assetRef)      => 
            {
                if (e != null)
                {
                    Log.Error("Error loading battle background asset bundle with id:" + id);
                }
            });

        }
    }

    void Start()
    {

    }

    void Update()
    {
        if (animating)
        {
            // With velocity 0.6 and endTime 1, a slide lasts about 1 / 0.6 ≈ 1.67 seconds.
            time += Time.deltaTime * velocity;
            Vector3 newPos = gameObject.transform.position;
            // The curve value scales the shift: a value of 1 puts this object at x = -1136.5, one
            // full xOffset to the left.
            newPos.x = waveTransitionAnimation.Evaluate(time) * -xOffset;
            gameObject.transform.position = newPos;
            // Bot units stay at xOffset in front of this object's x, which is level with the
            // incoming background.
            botUnitsTransform.position = botUnitsTransform.position.NewX(newPos.x + xOffset);

            if (time >= endTime)
            {
                animating = false;
                time = 0f;

                if ( currentBackground != null )
                {
                    Destroy( currentBackground.gameObject );
                }

                // This object returns to zero and the new background to local zero, so the screen
                // looks the same while the offset is cleared.
                currentBackground = newBackground;
                gameObject.transform.position = UnityEngine.Vector3.zero;

                if ( currentBackground != null )
                {
                    currentBackground.transform.localPosition = Vector3.zero;
                }

                // Clearing this lets ScrollBattleBackground start the next slide.
                newBackground = null;

                if (doneAnimatingCallback != null)
                {
                    doneAnimatingCallback();
                }
            }
        }
    }

    public void SetBattleBackground(string id)
    {
        if ( currentBackground != null )
        {
            // The old background is destroyed before the load finishes, so nothing is shown until
            // the callback runs.
            Destroy( currentBackground );
        }

        loadBackground(id, (loadedBg) =>
            {
                // The placeholder is removed only once a load has answered, whether it succeeded
                // or failed.
                Destroy( editorBackground );
                editorBackground = null;

                currentBackground = loadedBg;
                if ( currentBackground != null )
                {
                    currentBackground.transform.parent = gameObject.transform;
                    currentBackground.transform.localPosition = Vector3.zero;
                }

            });
    }

    public void ScrollBattleBackground(string id, System.Action callback = null)
    {
        // newBackground is set only after its load completes, so this test blocks a new scroll
        // only while a background is already waiting or sliding.
        if (newBackground == null)
        {
            loadBackground(id, (loadedBg) =>
                {
                    // Keeps the current background's y and fixes x at xOffset and z at 0. It is
                    // applied as a local position under this object.
                    Vector3 iniPos = currentBackground != null ? currentBackground.transform.position : Vector3.zero;
                    iniPos.x = xOffset;
                    iniPos.z = 0f;

                    newBackground = loadedBg;
                    if ( newBackground != null )
                    {
                        newBackground.transform.parent = gameObject.transform;
                        newBackground.transform.localPosition = iniPos;
                    }
                    // Bot units start beside the incoming background at x = xOffset.
                    botUnitsTransform.position = botUnitsTransform.position.NewX(iniPos.x);

                    // Update calls this once the slide ends.
                    doneAnimatingCallback = callback;
                    animating = true;
                });
        }
        else if (callback != null)
        {
            // When a background is already waiting, the id is ignored and the callback runs at
            // once.
            callback();
        }
    }

    /// <summary>
    /// Calls back with null for an empty id or a failed load, so every caller must handle a null
    /// background.
    /// </summary>
    void loadBackground(string id, System.Action<GameObject> callback)
    {
        if (!string.IsNullOrEmpty(id))
        {
            GamePrefabModel battlePrefabModel = GameDataModelController.Prefab.GetModel(id);
            AssetBundleManager.instance.InstantiatePrefab<GameObject>( 
                                                        battlePrefabModel, 
                                                        (Exception e, AssetBundleManager.IAssetBundleReference assetRef, GameObject gameObj) =>
            {
                if (e != null)
                {
                    Debug.LogError(e.ToString());
                    if (callback != null)
                    {
                        callback(null);
                    }
                }
                else
                {
                    GameObject bgObj = gameObj;
                    if (callback != null)
                    {
                        callback(bgObj);
                    }
                }
            });
        }
        else
        {
            if (callback != null)
            {
                callback(null);
            }
        }
    }
}
