/*
 * Holds two separate FIFO queues of one element type and exposes each, along with its count, so
 * callers can enqueue and dequeue on each directly.
 */
using System.Collections;
using System.Collections.Generic;

public class InOutQueue<T>  {

	private Queue<T> inbox;
	private Queue<T> outbox;
	
	public InOutQueue ()
	{
		inbox = new Queue<T>();
		outbox = new Queue<T>();
	}

	
	public Queue<T> Inbox{
		get{
			return inbox;
		}
	}
	public int InboxCount{
		get{
			return inbox.Count;
		}
	}
	public Queue<T> Outbox{
		get{
			return outbox;
		}
	}
	
	public int OutboxCount{
		get{
			return outbox.Count;
		}
	}
	
}
