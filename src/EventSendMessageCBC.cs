/*
 * Keeps a serialized list of GameObject and method-name pairs and, when raised, calls each method
 * by name through Unity's SendMessage, optionally with one argument. Subscribe adds a pair only if
 * it is not already present, so each pair appears once; Unsubscribe removes the matching pair and
 * ignores unknown ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventSendMessageCBC : MonoBehaviour, BaseECB
{

    [SerializeField] protected List<PairGOTarget> targets = new List<PairGOTarget>();

    [Serializable]
    protected class PairGOTarget
    {
        public GameObject target;
        public string function;

        public PairGOTarget(GameObject t, string f)
        {
            target = t;
            function = f;
        }
    }

    public void Subscribe(GameObject target, string functionName)
    {
        if (!isRegistered(target, functionName))
        {
            targets.Add(new PairGOTarget(target, functionName));
        }
    }

    public void Unsubscribe(GameObject target, string functionName)
    {
        int index = getIndex(target, functionName);

        if (0 <= index)
        {
            targets.RemoveAt(index);
        }
    }

    public void RaiseEvent()
    {
        // Iterating over a copy lets a receiver subscribe or unsubscribe during the raise without
        // breaking the loop.
        foreach (var item in targets.ToArray())
        {
            // Entries rejected by SendMessageCBC.CanCallback are skipped but stay in the list.
            if (SendMessageCBC.CanCallback(item.target, item.function))
            {
                item.target.SendMessage(item.function);
            }
        }
    }

    public void RaiseEvent(object param)
    {
        foreach (var item in targets.ToArray())
        {
            if (SendMessageCBC.CanCallback(item.target, item.function))
            {
                item.target.SendMessage(item.function, param);
            }
        }
    }

    protected bool isRegistered(GameObject target, string functionName)
    {
        foreach (var item in targets)
        {
            // The GameObject comparison uses Unity's equality, and the static string.Equals
            // accepts a null function name.
            if (item.target == target && string.Equals(item.function, functionName)) {
                return true;
            }
        }

        return false;
    }

    protected int getIndex(GameObject target, string functionName)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].target == target && string.Equals(targets[i].function, functionName))
            {
                return i;
            }
        }

        return -1;
    }
}
