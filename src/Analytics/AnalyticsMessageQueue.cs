/*
 * Binds the generic coroutine queue to AnalyticsMessage, giving AnalyticsController a component it
 * can add.
 */
using CoroutineQueue;

namespace Analytics
{
	using Message;

	public class AnalyticsMessageQueue : BaseCoroutineQueue<AnalyticsMessage>
	{
	}
}
