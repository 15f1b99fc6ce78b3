/*
 * Warms up the listed Spine skeleton assets one by one after Start, then destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpineSkeletonPreloader : MonoBehaviour 
{
	[SerializeField] 
	private List<SkeletonDataAsset> preloadSpine;

    private void Start()
    {
		StartCoroutine(doPreload());
    }

	/// <summary>
	/// After one frame, asks each asset for its animation state data, pausing between assets to
	/// spread the cost, then empties the list.
	/// </summary>
	private IEnumerator doPreload()
	{
		Log.Debug(">>>SpineSkeletonPreloader.doPreload::");
		yield return CommonWaitForSeconds.waitZero;
		int total = preloadSpine.Count;
		for(int i = 0; i < total; i++)
		{
			Log.Debug(">>>SpineSkeletonPreloader.doPreload:: {0} of {1}", i, total);
			preloadSpine[i].GetAnimationStateData();
			yield return CommonWaitForSeconds.waitPointOne;
		}
		Log.Debug(">>>SpineSkeletonPreloader.doPreload::");
		preloadSpine.Clear();
		Destroy(gameObject);
	}

}
