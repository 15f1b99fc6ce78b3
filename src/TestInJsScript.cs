/*
 * Unity component that calls NUnitLiteUnityRunner.RunTests at Start, but only when runTests is
 * set.
 */
using System;
using UnityEngine;

[Serializable]
public class TestInJsScript : MonoBehaviour
{
    /// <summary>
    /// A public field, so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public bool runTests;
    public virtual void Start()
    {
        if (runTests) NUnitLiteUnityRunner.RunTests();
    }
    public virtual void Main()
    {
    }
}
