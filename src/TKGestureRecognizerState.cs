/// <summary>
/// Gesture recognizer states 0 to 4, from Possible and Began to Failed or Recognized.
/// </summary>
public enum TKGestureRecognizerState
    {
    Possible                       = 0,
    Began                          = 1,
    Failed                         = 2,
    RecognizedAndStillRecognizing  = 3,
    Recognized                     = 4,
    }
