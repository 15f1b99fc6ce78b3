// Stand-in for the Unity engine's input (UnityEngine.Input, Touch, TouchPhase, KeyCode, LocationService,
// LocationInfo, LocationServiceStatus): inert. There are no touches, keys, mouse buttons or tilt, and no
// positioning device: location is allowed, but the service fails as soon as it is started.
namespace UnityEngine
{
    public static class Input
    {
        static readonly LocationService locationService = new LocationService();

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }

        public static LocationService location
        {
            get { return locationService; }
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public sealed class LocationService
    {
        public bool isEnabledByUser
        {
            get { return true; }
        }

        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;

        // The last reading: none is ever taken, so all zero.
        public LocationInfo lastData
        {
            get { return new LocationInfo(); }
        }

        // No positioning device: the service fails at once.
        public void Start(float desiredAccuracyInMeters)
        {
            status = LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }

    public struct LocationInfo
    {
        public float latitude { get; }
        public float longitude { get; }
        public float altitude { get; }
        public float horizontalAccuracy { get; }
        public float verticalAccuracy { get; }
        public double timestamp { get; }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }
}
