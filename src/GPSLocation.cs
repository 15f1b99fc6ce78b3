using UnityEngine;

/// A class that wraps the GPS information of a location. Should be updated from time to time to correspond with real data
// Class for handling GPS longitude and latitude readings
public class GPSLocation
{	
	//timestamp of the reading
	private double _timestamp;
	private float _altitude;  //altitude in meters
	/// <summary>
	/// Stored as float, which keeps roughly seven significant digits, about a metre at this scale.
	/// </summary>
	private float _latitude;  //latitude in decimal degrees (Golden Gate = 37.81)
	private float _longitude; //longitude in decimal degrees (Golden Gate = -122.47)
	private float _verticalAccuracy; //estimate in meters
	private float _horizontalAccuracy; //estimate in meters

	//default.
	public GPSLocation()
	{
		// All zeros marks a position that has never been updated, and the timestamp of 0 tells it
		// apart from a real reading.
		_timestamp=0.0;
		_altitude = 0.0f;
		_latitude = 0.0f;
		_longitude = 0.0f;
		_verticalAccuracy = 0.0f;
		_horizontalAccuracy = 0.0f;		
		
	}
	//mostly used for testing/debugging. the accuracy, timestamp isn't usable
	public GPSLocation(float latitude, float longitude)
	{
		_timestamp=0.0;
		_altitude = 0.0f;
		_latitude = latitude ;
		_longitude = longitude;
		_verticalAccuracy = 0.0f;
		_horizontalAccuracy = 0.0f;
	}	
	//result from gps service.
	public GPSLocation(LocationInfo locationRef)
	{
		UpdateCoordinates(locationRef);	
	}		
	public double timestamp
	{
		get { return _timestamp; }
	}
		
	public float altitude
	{
		get { return _altitude; }
	}
	
	public float latitude
	{
		get { return _latitude; }
	}
	public float longitude
	{
		get { return _longitude; }
	}
	public float verticalAccuracy
	{
		get { return _verticalAccuracy; }
	}
	public float horizontalAccuracy
	{
		get { return _horizontalAccuracy; }
	}
	
	//setter
	public void UpdateCoordinates(LocationInfo locationRef)
	{
		// Every field is overwritten from the one reading, so all values always describe the same
		// fix.
		_timestamp = locationRef.timestamp;
		_altitude = locationRef.altitude;
		_latitude = locationRef.latitude;
		_longitude = locationRef.longitude;
		_verticalAccuracy = locationRef.verticalAccuracy;
		_horizontalAccuracy = locationRef.horizontalAccuracy;
	}
	//testing only.
	public void forceLatitude(float newCoord)
	{
		_latitude = newCoord;
	}
	public void forceLongitude(float newCoord)
	{
		_longitude = newCoord;
	}
}
