/*
 * Declares handlers for press, click and release at a position, each returning a bool, plus an
 * input collider.
 */
using UnityEngine;

public interface IInputHandler
    {
    bool HandleDown(Vector3 position);
    bool HandleClick(Vector3 position);
    bool HandleUp(Vector3 position);
    Collider inputCollider { get; }
    }
