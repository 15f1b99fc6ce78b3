/*
 * Holds a view component; Awake replaces the serialized reference with what CheckComponent
 * returns.
 */
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
    public abstract class BaseVC<VT> : MonoBehaviour where VT : Component
    {
        [SerializeField] protected VT myView;

        protected virtual void Awake()
        {
            myView = this.CheckComponent(myView);
        }
    }
}
