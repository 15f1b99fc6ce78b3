/*
 * Moves the parent of this object so the dialog content lines up with a screen edge. Move resets
 * the parent to the centre, then shifts it along one axis by the gap between an edge marker and
 * the matching middle marker.
 */
using UnityEngine;

public class DialogPositions : MonoBehaviour {

	[SerializeField]
	private Transform MiddleTop;
	[SerializeField]
	private Transform MiddleBottom;
	[SerializeField]
	private Transform MiddleLeft;
	[SerializeField]
	private Transform MiddleRight;

	[SerializeField]
	private Transform BorderMiddleTop;
	[SerializeField]
	private Transform BorderMiddleBottom;
	[SerializeField]
	private Transform BorderMiddleLeft;
	[SerializeField]
	private Transform BorderMiddleRight;

	private Transform _content;
	private Anchor _currentAnchor;

	public enum Anchor
	{
		MiddleTop, MiddleBottom, MiddleLeft, MiddleRight, LeftBottom, LeftTop, RightBottom, RightTop, Center
	};

	/// <summary>
	/// Move must not run before Awake, since _content is only set here.
	/// </summary>
	void Awake(){
		_content = gameObject.transform.parent;
	}

	public void Move(Anchor moveTo){
		GetDistance(moveTo);
	}

	private void GetDistance(Anchor moveTo){
		// Resetting to (0,0,-1) first means each move is measured from the centre, so repeated
		// Move calls do not stack offsets. Example: BorderMiddleTop at y 5 and MiddleTop at y 3
		// raise the content by 2.
		Vector3 newpos = new Vector3(0,0,-1);
		_content.localPosition = newpos;
		switch (moveTo){
			case Anchor.Center:
				newpos = new Vector3(0,0,-1);
				break;
			case Anchor.MiddleTop: 
				float distanceMiddleTop = Mathf.Abs (BorderMiddleTop.position.y - MiddleTop.position.y);
				newpos = new Vector3(_content.localPosition.x, _content.localPosition.y+distanceMiddleTop, _content.localPosition.z);
				break;
			case Anchor.MiddleBottom:
				float distanceMiddleBottom = Mathf.Abs (BorderMiddleBottom.position.y - MiddleBottom.position.y);
				newpos = new Vector3(_content.localPosition.x, _content.localPosition.y-distanceMiddleBottom, _content.localPosition.z);
				break;
			case Anchor.MiddleLeft: 
				float distanceMiddleLeft = Mathf.Abs (BorderMiddleLeft.position.x - MiddleLeft.position.x);
				newpos = new Vector3(_content.localPosition.x-distanceMiddleLeft, _content.localPosition.y, _content.localPosition.z);
				break;
			case Anchor.MiddleRight:
				float distanceMiddleRight = Mathf.Abs (BorderMiddleRight.position.x - MiddleRight.position.x);
				newpos = new Vector3(_content.localPosition.x+distanceMiddleRight, _content.localPosition.y, _content.localPosition.z);
				break;
			// Corner anchors leave the content at the centre position.
			case Anchor.LeftTop: break;
			case Anchor.LeftBottom: break;
			case Anchor.RightTop: break;
			case Anchor.RightBottom: break;
		}
		_content.localPosition = newpos;
	}
	

}
