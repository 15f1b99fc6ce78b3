/*
 * Lets a component publish change notifications. notifyChange puts a notification type on a queue
 * component, and the queue hands each item to executeNotify, which raises it on an event component
 * holding the subscribers.
 */
using System;
using UnityEngine;

public class ObservableDataModel : MonoBehaviour{
	private ObservableDataModelCBC notifier;
	private ObservableDataModelQueue myQueue;
	
	protected virtual void Awake() {
		notifier = gameObject.EnsureComponent<ObservableDataModelCBC>();
		myQueue = gameObject.EnsureComponent<ObservableDataModelQueue>();
		myQueue.SetProcessAction(executeNotify);
	}
	
	public void Subscribe(Action<DataModelNotificationType> action) {
		// Subscribe may run before this object's Awake, so the event component is fetched here if
		// it is still missing; Unsubscribe has no such guard.
		if (notifier == null)
		{
			notifier = gameObject.EnsureComponent<ObservableDataModelCBC>();
		}
		notifier.Subscribe(action);
	}

	public void Unsubscribe(Action<DataModelNotificationType> action) {
		notifier.Unsubscribe(action);
	}
	
	protected virtual void notifyChange() {
		myQueue.Enqueue(DataModelNotificationType.UpdateView);
	}
	
	protected virtual void notifyChange(DataModelNotificationType type) {
		myQueue.Enqueue(type);
	}
	
	private void executeNotify(DataModelNotificationType type){
		notifier.RaiseEvent(type);
	}
	
}
