using System.Collections;
using UnityEngine;
using BridaFen.Common.Singleton;

public class GPSController : Singleton<GPSController>
{
	//last location class
	private GPSLocation 	_lastKnownPosition;
	private bool _ready;
	private object myLock;
	//if we don't get a reply after this time, abort
	public float timeout = 30.0f;	
	//max amount to retry
	public int maxRetry = 3;	
	//accuracy requirement
	public float desireAccuracy = 20.0f;	
	public GPSController()
	{
	}
	//gps init
	void Awake()
	{
		myLock = new object();
		//initial value
		_lastKnownPosition = new GPSLocation();
		// Starts the first fix attempt immediately, so ready is false from the moment the
		// controller wakes until the coroutine finishes.
		UpdateLocation();
	}

	//this function will only calls when backs from sleep
	void OnApplicationPause(bool paused)
	{
		if (paused == false)
		{
			// Any fix attempt still running from before the pause is dropped, so only the attempt
			// started below can set ready.
			StopAllCoroutines();
			if(!Input.location.isEnabledByUser)
			{
				// ready still reflects the previous attempt here: true means a finished reading
				// exists to fall back on, false means none has finished yet.
				if(ready == true)
				{
					ShowNoLocationServiceUsingLast();
				}
				if(ready == false)
				{
					ShowNoLocationService();
				}
			}		
			UpdateLocation();
		}				
	}	

	//return current valid location
	//if location service not active, it might be null
	public static GPSLocation lastKnownPosition
	{
		get { return Singleton<GPSController>.instance._lastKnownPosition; }
	}

	//check gps enabled or not
	public static bool isLocationServiceActive()
	{
		if (Input.location.isEnabledByUser)
		{
			return true;
		}
		return false;	
	}
	//update GameLocation Real Value to location class
	//called by the new LocationUpdate.
	//it should never be null
	void newPhysicalLocation(LocationInfo location)
	{
		Debug.Log(">>>GPSController.NewPhysicalLocation: Location: Location=" + location);
		_lastKnownPosition.UpdateCoordinates(location);
	}

	//display no location service
	//the caller handle the callback.
	public static void ShowNoLocationService()
	{
	}
	//display no location service use last known
	//the caller handle the callback. all this view will add to the "not reset when leave".
	//we do need this if player come back from sleep because the position will not be reset.
	public static void ShowNoLocationServiceUsingLast()
	{
	}
	//return if it's ready
	public static bool ready
	{
		get 
		{
			bool ret = false;
			// The lock and the backing flag live on the singleton instance, so these static
			// accessors require that instance to exist and to have run Awake.
			lock (Singleton<GPSController>.instance.myLock)
			{
				ret = Singleton<GPSController>.instance._ready;
			}
			return ret;
		}
		protected set 
		{
			lock (Singleton<GPSController>.instance.myLock)
			{
				Singleton<GPSController>.instance._ready = value;
			}
		}
	}
	//public api
	public static void UpdateLocation()
	{
		// Cleared before the coroutine starts so callers never see true for a reading from an
		// earlier run.
		ready = false;
		//need to be set as soon as possible
		Singleton<GPSController>.instance.StartCoroutine(Singleton<GPSController>.instance.startUpdate());
	}
	//gps start get processing
	private IEnumerator startUpdate()
	{
		Debug.Log(">>>GPSController.StartUpdate::");
				
		// First, check if user has location service enabled
		while (!Input.location.isEnabledByUser)
		{
			Debug.LogError (">>>GPSController.StartUpdate:: GPS not enabled");
			//wait until enabled.
			yield return new WaitForSeconds(1);		
		}

		Input.location.Start(desireAccuracy);
		
		// Wait until service initializes
		int count = 0;
		while(count<maxRetry)
		{
			// Each retry gets its own countdown; with timeout 30 and maxRetry 3 the wait can reach
			// about 90 one-second ticks.
			float maxWait = timeout;			
			
			while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
			{
				yield return new WaitForSeconds(1);//timeout counter
				// Copies the reading on every tick, so the last known position keeps moving even
				// before the service reports Running.
				newPhysicalLocation(Input.location.lastData);
				Debug.Log (">>>GPSController.StartUpdate:: Input.location.status=" + Input.location.status);
				// The float counter drops by one per tick, so a fractional timeout such as 2.5
				// ends the wait after three ticks.
				maxWait--;
			}
			
			// Service didn't initialize in time
			if (maxWait < 1)
			{
				Debug.LogError (">>>GPSController.StartUpdate:: Time out!");
			}			
			// Connection has failed
			else if (Input.location.status == LocationServiceStatus.Failed)
			{
				Debug.LogError (">>>GPSController.StartUpdate:: Unable to determine device location!");
				// Restarts the service after a failure so the next retry waits on a fresh start.
				Input.location.Start(desireAccuracy);				
			}
			
			//loop until success
			else
			{
				break;
			}
			count++;	
		}
		// use existed position
		if (Input.location.status == LocationServiceStatus.Running)
		{
			Debug.Log (">>>GPSController.StartUpdate:: Location Achieve");
			newPhysicalLocation(Input.location.lastData);
		}
		//count > maxRetry but couldn't achieve the location? failed. use last known location
		else
		{
			Debug.LogWarning (">>>GPSController.StartUpdate:: Location Failed");			
			// Stores whatever lastData holds even on failure, which may be an older or empty
			// reading.
			newPhysicalLocation(Input.location.lastData);
			
		}    
		//stop the service
		Debug.Log (">>>GPSController.StartUpdate:: Done");
		// Set before stopping the service; the stored reading is not changed after this point.
		ready = true;
		Input.location.Stop();
	}
}
