/*
 * Moves a set of GameObjects between two local positions through InOutAnimator. The tween runs on
 * this component's LocalPositions property, and its setter writes each value to every target.
 */
using UnityEngine;

public class PositionInOutAnimator : InOutAnimator
{
	[SerializeField]private Vector3 initialPosition;
	[SerializeField]private Vector3 finalPosition;
	
	[SerializeField]private bool resetPositionOnAnimate = false;

	[SerializeField]private GameObject[] targets;

	protected override object getTargetToAnimate() {
		return this;
	}

	/// <summary>
	/// The getter reads the first target only, which gives HOTween its start value. With no targets
	/// it reads zero and the setter does nothing.
	/// </summary>
	public Vector3 LocalPositions {
		get {
			if (targets != null && targets.Length > 0) {
				return targets[0].transform.localPosition;
			} else {
				return Vector3.zero;
			}
		}
		set
		{
			if(targets != null){
				for(int i = 0; i < targets.Length; ++i){
					targets[i].transform.localPosition = value;
				}
			}
		}
	}

	/// <summary>
	/// Places this component's own GameObject, not the targets, at the out position before the in
	/// tween starts.
	/// </summary>
	protected override void beforeAnimateIn() {
		if (resetPositionOnAnimate) {
			this.gameObject.transform.localPosition = this.finalPosition;
		}
	}

	protected override void fillPropertiesIn (System.Collections.Generic.Dictionary<string, object> data)
	{
		data.Add("LocalPositions", this.initialPosition);
	}

	protected override void beforeAnimateOut() {
		if (resetPositionOnAnimate) {
			this.gameObject.transform.localPosition = this.initialPosition;
		}
	}

	protected override void fillPropertiesOut (System.Collections.Generic.Dictionary<string, object> data)
	{
		data.Add("LocalPositions", this.finalPosition);
	}
}
