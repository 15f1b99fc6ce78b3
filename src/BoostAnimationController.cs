/*
 * Shows up to four boost icons in a layout chosen by how many boosts were queued. Awake gathers
 * the four inspector layouts into a list in order, and AddBoostToDisplay queues boost types.
 * PlayAnimation starts the component's animation, turns on the layout matching the count and gives
 * each child sprite its boost's image from defs. The object destroys itself when the animation
 * event fires, or at once when nothing was queued, while ClearBoosts hides every layout, empties
 * the queue and stops the animation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BoostAnimationController : MonoBehaviour
{
    /// <summary>
    /// Caps the queue and matches the four layout objects.
    /// </summary>
    private const Int32 maxBoosts = 4;

    #region Serialized fields
    [SerializeField]
    private GameObject config1;

    [SerializeField]
    private GameObject config2;

    [SerializeField]
    private GameObject config3;

    [SerializeField]
    private GameObject config4;

    [SerializeField]
    private BoostSpriteDefinition defs;
    #endregion

    #region Private members
    private List<GameObject> configs = new List<GameObject>();
    private List<BoostDisplayTypes> boosts = new List<BoostDisplayTypes>();
    #endregion

    private void Awake()
    {
        // Order matters: configs[n-1] is the layout used for n boosts.
        this.configs.Add(this.config1);
        this.configs.Add(this.config2);
        this.configs.Add(this.config3);
        this.configs.Add(this.config4);
    }

    #region Public methods
    public void AddBoostToDisplay(BoostDisplayTypes type)
    {
        // A fifth or later boost is dropped without any warning.
        if (this.boosts.Count < BoostAnimationController.maxBoosts)
        {
            this.boosts.Add(type);
        }
    }

    public List<BoostDisplayTypes> CurrentBoosts
    {
        get
        {
            // Returns the live list, so changes made through it affect what PlayAnimation shows.
            return this.boosts;
        }
    }

    public void ClearBoosts()
    {
        for (var i = 0; i < this.configs.Count; i++)
		{
            this.configs[i].SetActive(false);
		}

        this.boosts.Clear();

        this.animation.Stop();
    }

    public void PlayAnimation()
    {
        this.animation.Play();
        // An empty queue falls to default, which destroys the object without showing anything.
        switch (this.boosts.Count)
        {
            case 1:
                this.useConfig(1);
                break;

            case 2:
                this.useConfig(2);
                break;

            case 3:
                this.useConfig(3);
                break;

            case 4:
                this.useConfig(4);
                break;

            default:
                Log.Warning(">>>BoostAnimationController.PlayAnimation:: Boosts Count doen't match any Configuration");
                Destroy(this.gameObject);
                break;
        }
    }
    #endregion

    #region Animation events
    // animation event
    private void onAnimationEnds()
    {
        // Removing the whole object here means the controller plays once and is gone.
        Destroy(this.gameObject);
    }
    #endregion

    #region Private methods
    private void useConfig(Int32 num)
    {
        GameObject useconfig = null;
        // Hides every layout except index num-1; for example num 3 turns on configs[2] and hides
        // configs[3], [1] and [0].
        for (Int32 i = 3; i >= 0; i--)
        {
            if (num - 1 != i)
            {
                this.configs[i].SetActive(false);
            }
            else
            {
                this.configs[i].SetActive(true);
                useconfig = this.configs[i];
            }
        }

        if (useconfig != null)
        {
            // Boost i is drawn on the i-th tk2dSprite found under the active layout, so that
            // layout needs at least as many sprite children as boosts.
            var sprites = useconfig.GetComponentsInChildren<tk2dSprite>();
            for (Int32 i = 0; i < this.boosts.Count; i++)
            {
                // A boost type with no entry in defs keeps whatever sprite its slot already had.
                if (this.defs.ContainsKey(this.boosts[i]))
                {
                    sprites[i].SetSprite(this.defs[this.boosts[i]]);
                }
                else
                {
                    Log.Warning(">>>BoostAnimationController.useConfig:: No image definition for " + this.boosts[i]);
                }
            }
        }
    }

    #endregion
}
