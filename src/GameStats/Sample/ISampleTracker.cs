namespace GameStats.Sample {
    /// <summary>
    /// The two clear methods differ in scope: ClearSampleGenerator clears only the generator, while
    /// ClearAllData also clears everything it produced.
    /// </summary>
    public interface ISampleTracker {

        /// <summary>
        /// Clears the feature sample generator object
        /// </summary>
        void ClearSampleGenerator();

        /// <summary>
        /// Clears all the feature tracker sample generated things
        /// </summary>
        void ClearAllData();

        /// <summary>
        /// Starts the sample generation and sets the stage from which the game should take samples
        /// </summary>
        void StartSample();

        /// <summary>
        /// Finishs the sample.
        /// </summary>
        void FinishSample();

        /// <summary>
        /// Gets the stats as JSON to be sent to the server
        /// </summary>
        /// <returns>The stats as JSO.</returns>
        string GetStatsAsJSON();
        
    }
}
