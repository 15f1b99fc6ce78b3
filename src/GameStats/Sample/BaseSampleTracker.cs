/*
 * Base for a sample tracker fed by one generator object. It holds the generator and the sampling
 * state, and SetSampleGenerator must come before StartSample.
 */
namespace GameStats.Sample
{
    public abstract class BaseSampleTracker<T>  where T : class
    {
        protected SampleTrackerState currentState;
        protected StringJSONHelper jsonString;

        protected T myGenerator;

        public BaseSampleTracker()
        { 
            jsonString = new StringJSONHelper(); 
        }

        public virtual void SetSampleGenerator(T generator)
        {
            myGenerator = generator;
        }

        public virtual void ClearSampleGenerator()
        {
            myGenerator = null;
        }

        public SampleTrackerState CurrentState { get { return currentState; } }

        public virtual void StartSample()
        {
            // Without a generator the start is logged and the state is left as it was, so
            // subclasses check myGenerator again before using it.
            if (null == myGenerator)
            {
                Log.ErrorNoTrace(">>>BaseSampleTracker.StartSample:: Data Sample Generator is not Set. Use SetSampleGenerator");
                return;
            }

            currentState = SampleTrackerState.Sampling;
        }

        /// <summary>
        /// Stopped is set before the check, so a session always ends even without a generator.
        /// </summary>
        public virtual void FinishSample()
        {
            // do not touch the myGenerator here since we still need to access the data afterwards
            currentState = SampleTrackerState.Stopped;
            if (null == myGenerator)
            {
                Log.ErrorNoTrace(">>>BaseSampleTracker.FinishSample:: Data Sample Generator is not Set. Use SetSampleGenerator");
                return;
            }
        }
    }
}
