// Stand-in for the Crittercism crash-reporting helper (CrittercismUtil): breadcrumbs go to the engine log.
using UnityEngine;

public static class CrittercismUtil
{
    public static void LeaveBreadcrumb(string breadcrumb)
    {
        Debug.Log("Breadcrumb: " + breadcrumb);
    }
}
