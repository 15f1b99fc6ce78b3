using System;
using UnityEngine;

/// <summary>
/// Something on the map the player can tap. The tap arrives from the point's async BBButton as the
/// "OnTouchAsync" message, and the callback releases the button once the tap is handled.
/// </summary>
public abstract class MapTouchable : MonoBehaviour
{
    public abstract void OnTouchAsync(Action callback = null);
}
