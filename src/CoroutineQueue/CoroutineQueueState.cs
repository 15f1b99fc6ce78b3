/*
 * Coroutine queue states: Sleeping 0, Waiting 1 and Working 2.
 */
namespace CoroutineQueue
    {
    public enum CoroutineQueueState
        {
            Sleeping = 0,
            Waiting  = 1,
            Working  = 2
        }
    }
