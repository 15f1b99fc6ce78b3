/*
 * Lays out a set of rendered child objects in one horizontal row, aligned to the left, right or
 * center of a container. Init records where this object sits and optionally moves it under the
 * configured Container. It then collects the children to place, either from a given list or from
 * this object's own active child transforms that have a renderer. The align methods chain
 * positions child by child: each x comes from its neighbor's x, both half-widths and Separation.
 * Restore puts the object back where Init found it.
 */
using UnityEngine;
using System.Collections.Generic;


public class AlignObjectsComponent : MonoBehaviour
{
	public enum AlignTo { Center, Left, Right };

	[SerializeField]
	private float Separation = 10f;

	[SerializeField]
	private GameObject Container;

	[SerializeField]
	private AlignTo _alignTo;

	[SerializeField]
	private float YOffset; 


	private Transform 	_originalParent;
	private Vector3 	_originalLocalPos;
	private LayerMask 	_originalLayer;

	private GameObject 	_container;

	/// <summary>
	/// Children in layout order, with widths cached when they are collected. The align methods
	/// index into it, so Init must run before any of them, context-menu entries included.
	/// </summary>
	private List<ChildsData> 	_childData;

	private struct ChildsData
	{
		public GameObject 	child;
		public float		width;
	}

	public void Init(List<GameObject> childList = null)
	{
		// Restore runs first so that a repeated Init returns the object to its earlier parent
		// before recording, instead of saving the container as the original parent.
		Restore();

		_originalParent		= this.transform.parent;
		_originalLocalPos	= this.transform.localPosition;
		_originalLayer		= this.gameObject.layer;

		_childData = new List<ChildsData>();

		// With a Container set, this object is moved under it at its local origin. Otherwise this
		// object is its own container and supplies the width for left and right layouts.
		if(Container != null)
		{
			_container 					= Container;
			this.transform.parent 		= _container.transform;
			this.transform.localPosition= Vector3.zero;

		}
		else
		{
			_container = this.gameObject;
		}

		if(childList != null)
		{
			foreach(GameObject go in childList)
			{
				// Null, inactive and renderer-less entries are skipped, so they take no slot and
				// no Separation.
				if(go == null || !go.gameObject.activeSelf || go.gameObject.renderer == null)
					continue;

				ChildsData childData = new ChildsData();
				childData.child		= go;
				childData.width		= go.renderer.bounds.size.x;
				_childData.Add(childData);
			}

			AlignChilds();
		}
		else
		{
			GetChilds();
		}


	}

	private void GetChilds()
	{
		foreach (Transform child in this.gameObject.transform)
		{
			if(child == null || !child.gameObject.activeSelf || child.gameObject.renderer == null)
				continue;

			ChildsData childData 	= new ChildsData();
			childData.child			= child.gameObject;
			childData.width			= child.gameObject.renderer.bounds.size.x;
			_childData.Add(childData);
		}

		AlignChilds();

	}

	public void SetAlignment(AlignTo newAlign)
	{
		_alignTo = newAlign;
		AlignChilds();
	}

	private void AlignChilds()
	{
		if(_childData.Count <= 0)
		{
			Log.Error("AlignObjectsComponent : NO OBJECTS TO ALIGN", this );
			return;
		}


		switch(_alignTo)
		{
		case AlignTo.Center:
			AlignToCenter();
			break;
		case AlignTo.Left:
			AlignToLeft();
			break;
		case AlignTo.Right:
			AlignToRight();
			break;
		}
	}

	[ContextMenu("Align Left")]
	private void AlignToLeft()
	{
		// Left and right alignment need the container's width, so without a renderer nothing
		// moves.
		if(_container.renderer == null)
		{
			Log.Error("AlignObjectsComponent : OBJECTS CONTAINER HAS NO RENDER");
			return;
		}

		float containerWidth= _container.renderer.bounds.size.x;

		// The first child's left edge sits Separation inside the container's left edge. With
		// container width 100, Separation 10 and child width 20, x = -50 + 10 + 10 = -30. Every
		// child gets y = YOffset and z = -1.
		_childData[0].child.transform.localPosition = new Vector3(-containerWidth/2 + ( Separation + _childData[0].width/2), YOffset, -1f);

		for(int i = 1; i < _childData.Count; i++)
		{
			// Edges stay exactly Separation apart. A next child of width 30 after the one at -30
			// lands at -30 + 10 + 10 + 15 = 5.
			_childData[i].child.transform.localPosition = new Vector3(_childData[i-1].child.transform.localPosition.x + _childData[i-1].width/2 + Separation + _childData[i].width/2, YOffset, -1f);
		}
	}

	[ContextMenu("Align Right")]
	private void AlignToRight()
	{

		if(_container.renderer == null)
		{
			Log.Error("AlignObjectsComponent : OBJECTS CONTAINER HAS NO RENDER" );
			return;
		}

		float containerWidth= _container.renderer.bounds.size.x;

		// Mirrors left alignment: the last child's right edge sits Separation inside the
		// container's right edge, and the loop walks back to index 0.
		_childData[_childData.Count-1].child.transform.localPosition = new Vector3(containerWidth/2 - (Separation+_childData[_childData.Count-1].width/2), YOffset , -1f);

		for(int i = _childData.Count-2; i >= 0; i--)
		{
			_childData[i].child.transform.localPosition = new Vector3(_childData[i+1].child.transform.localPosition.x - (_childData[i+1].width/2 + Separation + _childData[i].width/2), YOffset , -1f);
		}

	}

	[ContextMenu("Align Center")]
	private void AlignToCenter()
	{

		if(_childData.Count > 1)
		{
			// With an even count, the two middle children straddle zero with a gap of Separation.
			// Two children of width 20 with Separation 10 land at -15 and 15. Center alignment
			// never reads the container width.
			if(_childData.Count%2 == 0)
			{
				int pivot = _childData.Count/2;

				for(int i = pivot-1; i >= 0; i--)
				{
					float posX;
					
					if(i == pivot-1)
					{
						posX = -(Separation/2 + _childData[i].width/2);
					}
					else
					{
						posX = _childData[i+1].child.transform.localPosition.x - (_childData[i+1].width/2 + _childData[i].width/2) - Separation;
					}
					
					_childData[i].child.transform.localPosition = new Vector3(posX, YOffset , -1f);
				}

				for(int i = pivot; i < _childData.Count; i++)
				{

					float posX;

					if(i == pivot)
					{
						posX = Separation/2 + _childData[i].width/2;
					}
					else
					{
						posX =  _childData[i-1].child.transform.localPosition.x + (_childData[i-1].width/2 + _childData[i].width/2) + Separation;
					}

					_childData[i].child.transform.localPosition = new Vector3(posX, YOffset , -1f);
				}

			}
			else
			{
				// Integer division already floors: five children give pivot index 2, placed at x =
				// 0 with two on each side.
				int pivot = Mathf.FloorToInt(_childData.Count/2);
				
				_childData[pivot].child.transform.localPosition = new Vector3(0, YOffset, -1f);
				
				for(int i = pivot-1; i >= 0; i--)
				{
					
					float posX =  _childData[i+1].child.transform.localPosition.x - (_childData[i+1].width/2 + _childData[i].width/2) - Separation;
					
					_childData[i].child.transform.localPosition = new Vector3(posX, YOffset, -1f);
				}
				
				for(int i = pivot+1; i < _childData.Count; i++)
				{
					
					float posX =  _childData[i-1].child.transform.localPosition.x + (_childData[i-1].width/2 + _childData[i].width/2) + Separation;
					
					_childData[i].child.transform.localPosition = new Vector3(posX, YOffset, -1f);
				}
				
			}
		}
		else
		{
			_childData[0].child.transform.localPosition = new Vector3(0, YOffset, -1f);
		}	
	}

	public void Restore()
	{
		// Acts only once Init has recorded a parent. An object that had no parent at Init is left
		// where it is.
		if(_originalParent != null)
		{
			this.transform.parent	= _originalParent;
			this.transform.localPosition= _originalLocalPos;
			this.gameObject.layer 	= _originalLayer;
		}
	}
}
