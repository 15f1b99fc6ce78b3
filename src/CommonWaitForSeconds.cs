using UnityEngine;

/// <summary>
/// Shared waits, so coroutines that yield often don't build a new WaitForSeconds each time.
/// </summary>
public static class CommonWaitForSeconds
{
    public static readonly WaitForSeconds waitZero = new WaitForSeconds(0f);
    public static readonly WaitForSeconds waitPointOne = new WaitForSeconds(0.1f);
    public static readonly WaitForSeconds waitPointTwo = new WaitForSeconds(0.2f);
    public static readonly WaitForSeconds waitOne = new WaitForSeconds(1f);
    public static readonly WaitForSeconds waitThree = new WaitForSeconds(3f);
    public static readonly WaitForSeconds waitFive = new WaitForSeconds(5f);
}
