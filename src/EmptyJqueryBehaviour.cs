/*
 * Unity component with an empty Main and no other members.
 */
using System;
using UnityEngine;

[Serializable]
public class EmptyJqueryBehaviour : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
