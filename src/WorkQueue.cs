using System;
using System.Collections.Generic;
using System.Threading;
using BridaFen.Common.Singleton;

/// <summary>
/// Runs jobs off the frame loop, on one worker thread, one after another in the order they were
/// queued. A job must not touch the engine's objects.
/// </summary>
public class WorkQueue : Singleton<WorkQueue>
{
    private readonly Queue<Action> jobs = new Queue<Action>();
    private Thread worker;
    private bool running;

    public static void Do(Action job)
    {
        instance.enqueue(job);
    }

    /// <summary>
    /// Drops the jobs still waiting; a job already running finishes.
    /// </summary>
    public void CancelAll()
    {
        lock (jobs)
        {
            jobs.Clear();
        }
    }

    private void enqueue(Action job)
    {
        lock (jobs)
        {
            jobs.Enqueue(job);
            if (worker == null)
            {
                running = true;
                worker = new Thread(work);
                worker.Name = "WorkQueue";
                worker.IsBackground = true;
                worker.Start();
            }
            Monitor.Pulse(jobs);
        }
    }

    private void work()
    {
        while (true)
        {
            Action job;
            lock (jobs)
            {
                while (running && jobs.Count == 0)
                {
                    Monitor.Wait(jobs);
                }
                if (!running)
                {
                    return;
                }
                job = jobs.Dequeue();
            }
            // A failing job is logged and the queue goes on with the next one.
            try
            {
                job();
            }
            catch (Exception e)
            {
                Log.ErrorNoTrace(">>>WorkQueue.work:: Job failed: {0}", e);
            }
        }
    }

    /// <summary>
    /// The worker stops after its current job; jobs still waiting are dropped.
    /// </summary>
    void OnDestroy()
    {
        lock (jobs)
        {
            running = false;
            jobs.Clear();
            Monitor.Pulse(jobs);
        }
    }
}
