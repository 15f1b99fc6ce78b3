/*
 * Base for views bound to a model component of type M. Start ensures a model exists, adding one to
 * the GameObject when none is assigned, then passes it to SetModel, which stores it and calls
 * UpdateView. Show and Hide flip a visibility flag, ignore calls that would not change it, and run
 * the callback only when the flag changed.
 */
using UnityEngine;

using System;

namespace BridaFen.Puzzle.View
{
	public abstract class BaseModelView<M> : MonoBehaviour where M: UnityEngine.Component
	{
		[SerializeField]
		protected M myModel;

		/// <summary>
		/// Starts false, so Hide does nothing until Show has run.
		/// </summary>
		protected bool _isVisible;
	
		protected virtual void Start()
		{
			if (myModel == null)
			{
				Log.WarningNoTrace(">>>BaseModelView<{0}>.Awake:: No model assigned, Ensuring a model", typeof(M).Name);
				myModel = gameObject.EnsureComponent<M>();
			}
		
			SetModel(myModel);
		}
	
		public virtual void SetModel(M model)
		{
			myModel = model;
			UpdateView();
		}
	
		public virtual void UpdateView()
		{
			
		}
	
		public void Show()
		{
			Show(null);
		}

		public void Hide()
		{
			Hide(null);
		}
	
		public virtual void Show(Action callback)
		{
			if (_isVisible)
			{
				return;
			}
	
			_isVisible = true;
	
			if (callback != null)
			{
				callback();
			}
		}

		public virtual void Hide(Action callback)
		{
			if (!_isVisible)
			{
				return;
			}
			
			_isVisible = false;
			
			if (callback != null)
			{
				callback();
			}
		}
	
		public bool isVisible
		{
			get { return _isVisible; }
		}	
	}
}
