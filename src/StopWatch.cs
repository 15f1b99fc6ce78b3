/*
 * Measures elapsed time in DateTime ticks. While running, tiks holds the start tick; Stop replaces
 * it with the duration and appends that to history. Lap stores the time since the previous lap, or
 * since Start for the first lap. Reset clears tiks, laps and history but leaves initialTick and
 * finalTick as they were.
 */
using System;
using System.Collections.Generic;

public class StopWatch
{
    /// <summary>
    /// DateTime ticks are 100 nanoseconds, so there are ten million per second.
    /// </summary>
    public const float TicksPerSecond = 10000000f;
    #region Properties

    protected long initialTick;

    protected long finalTick;

    // Final result
    protected long tiks;

    protected List<long> laps;

    protected List<long> history;

    #endregion

    #region Methods

    public StopWatch()
    {
        laps = new List<long>();
        history = new List<long>();

        Reset();
    }

    public void Start()
    {
        initialTick = DateTime.Now.Ticks;
        finalTick = 0;

        // tiks holds the start tick until Stop turns it into a duration.
        tiks = initialTick;
    }

    public void Stop()
    {
        finalTick = DateTime.Now.Ticks;

        // For example, a start at tick 1,000,000 and a stop at 26,000,000 store 25,000,000 ticks,
        // which is 2.5 seconds.
        tiks = DateTime.Now.Ticks - tiks;

        history.Add(tiks);
    }

    public long Lap()
    {
        // Laps are durations, so adding them all to initialTick gives the tick at which the last
        // lap ended. For example, laps taken 3 s and 5 s after Start store 30,000,000 and then
        // 20,000,000.
        long globalLaps = initialTick;
        for (int i = 0; i < laps.Count; i++)
        {
            globalLaps += laps[i];
        }

        laps.Add(DateTime.Now.Ticks - globalLaps);

        return laps[laps.Count - 1];
    }

    public void Reset()
    {
        tiks = 0;
        laps.Clear();
        history.Clear();
    }

    #endregion

    #region Getters / Setters

    /// <summary>
    /// Reset does not clear initialTick, so this stays true after a Reset.
    /// </summary>
    public bool IsStarted { get { return initialTick != 0; } }

    public bool IsStopped { get { return finalTick != 0; } }

    public long CurrentTimeElapsed
    {
        get
        {
            // After Stop, the fixed duration is returned. Calling Start again zeroes finalTick and
            // resumes live timing.
            if (finalTick != 0)
                return Result;

            // While running, tiks is the start tick, so this is the time since Start.
            return DateTime.Now.Ticks - tiks;
        }
    }

    public float CurrentTimeElapsedInSeconds
    {
        get
        {
            if (finalTick != 0)
                return ResultInSecond;

            return ((DateTime.Now.Ticks - tiks)/TicksPerSecond);
        }
    }

    public long Result { get { return tiks; } }

    public float ResultInSecond { get { return tiks / TicksPerSecond; } }

    public long InitialTime { get { return initialTick; } }

    public long FinalTime { get { return finalTick; } }

    public List<long> Laps { get { return laps; } }

    public long LastLap { 
        get
        { 
            if (laps.Count > 0)
                return laps[laps.Count - 1]; 
            return 0;
        }
    }

    public long LastLapOrCurrent
    {
        get
        {
            if (laps.Count > 0)
                return laps[laps.Count - 1];
            return CurrentTimeElapsed;
        }
    }

    public List<long> History
    {
        get { return history; }
    }

    #endregion
}
