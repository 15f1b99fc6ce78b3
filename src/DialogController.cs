/*
 * Abstract base for dialog views. It re-exposes the inherited model as DataModel, whose subclasses
 * name the dialog type and splitter and carry optional show and hide actions, and it lists the
 * dialog types this dialog depends on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class DialogController : AbstractViewController<DialogController.DataModel> {
	public new DataModel model {
		get {
			return base.model;
		}
	}
	
	public abstract class DataModel : ViewModel {
		public abstract DialogType type { get; }
		public abstract DialogSplitterType splitter { get; }
		public Action showAction;
		public Action hideAction;
	}
	
	[SerializeField]
	private DialogType[] _depedencies;
	public ICollection<DialogType> depedencies {
		get {
			return _depedencies;
		}
	}
}
