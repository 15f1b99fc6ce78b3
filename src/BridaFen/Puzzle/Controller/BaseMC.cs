/*
 * Binds a component to a model of type MT: Awake keeps the inspector reference or finds one on
 * this GameObject, and runs onModelSet only if a model exists. SetModel replaces any model with a
 * warning and always runs onModelSet.
 */
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
    public abstract class BaseMC<MT> : MonoBehaviour where MT : Component
    {
        [SerializeField] protected MT myModel;

        protected virtual void Awake()
        {
            if (myModel == null)
            {
                myModel = gameObject.FindComponent<MT>();
            }

            if (myModel != null)
                onModelSet();
        }

        public void SetModel(MT model)
        {
            if (myModel != null)
            {
                Log.WarningNoTrace(">>>BaseMC.SetModel< {0}>:: A model is already assigned, Replacing model", typeof (MT).Name);
            }

            myModel = model;
            onModelSet();
        }

        protected virtual void onModelSet()
        {
        }
    }
}
