/*
 * Holds a model and a view component; Awake passes each serialized reference through
 * CheckComponent and keeps the value it returns.
 */
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
    public abstract class BaseMVC<MT,VT> : MonoBehaviour where MT : Component where VT : Component
    {
        [SerializeField] protected MT myModel;
        [SerializeField] protected VT myView;

        protected virtual void Awake()
        {
            myModel = this.CheckComponent(myModel);
            myView = this.CheckComponent(myView);
        }
    }
}
