/*
 * Stores a number and calls the subclass's updateView only when SetValue receives a different
 * value, keeping the replaced value in oldValue.
 */
using UnityEngine;

public abstract class BaseUINumber : MonoBehaviour {
	[SerializeField]
	protected float currentValue;
	[SerializeField]
	protected float oldValue;
	
	public void SetValue(float value){
		if(currentValue == value)
			return;
		oldValue = currentValue;
		currentValue = value;
		updateView();
	}

	protected abstract void updateView();

}
