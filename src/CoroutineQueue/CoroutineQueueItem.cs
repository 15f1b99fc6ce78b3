/*
 * Wraps a queued value with its request number and a cancel flag that the queue checks before
 * processing it.
 */
using System;

namespace CoroutineQueue  {
	public class CoroutineQueueItem<T>  {
		
		public int RequestNumber;
		public T Data;
		public bool Canceled;

		public override bool Equals(object obj)
		{
			CoroutineQueueItem<T> el = (CoroutineQueueItem<T>)obj;
			
			if (el.RequestNumber != this.RequestNumber) {
				return false;
			}
			if (el.Canceled != this.Canceled) {
				return false;
			}
			if (this.Data.Equals(el.Data) == false) {
				return false;
			}
			
			return true;
		}
		

		/// <summary>
		/// Equal items share a RequestNumber, so hashing on it alone stays consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return this.RequestNumber;
		}
		
	}

}
