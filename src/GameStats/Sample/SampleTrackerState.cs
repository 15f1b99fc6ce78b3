/*
 * Two tracker states; Stopped is zero and so the default value.
 */
namespace GameStats.Sample {
    public enum SampleTrackerState {
        Stopped,
        Sampling
    }
}
