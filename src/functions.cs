/*
 * Unity component whose only member, Main, is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class functions : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
