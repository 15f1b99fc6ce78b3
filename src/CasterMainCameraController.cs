/*
 * Deactivates its own GameObject once a SimpleTimer, set up in Awake, fires after each
 * EnableCamera call.
 */
using UnityEngine;

public class CasterMainCameraController : MonoBehaviour
{
	[SerializeField] private float disableTimeout;
	
	private SimpleTimer timer;
	void Awake()
	{
		timer = gameObject.EnsureComponent<SimpleTimer>();
		timer.SetTimer(disableTimeout);
		timer.SetTimerCallback(this.disableMe);
	}
	
	public void EnableCamera()
	{
		// timer is only assigned in Awake, so calling this earlier would throw.
		timer.RestTime(disableTimeout);
		timer.StartTimer();
	}
	
	private void disableMe()
	{
		gameObject.SetActive(false);
	}
}
