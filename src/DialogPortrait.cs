/*
 * Tutorial text popup. Init stores the model and fills the message, button label and optional
 * title from localization keys. Close plays a dismiss sound, runs the model's finish callback and
 * destroys the object.
 */
using UnityEngine;
using System;
using BridaFen.Common.Singleton;

public class DialogPortrait : MonoBehaviour {

	[SerializeField]
	private string nextText;
	[SerializeField]
	private string closeText;
	[SerializeField]
	private GameObject _titleBackground;
	[SerializeField]
	private tk2dTextMesh _titleText;
	[SerializeField]
	private tk2dTextMesh _tutorialText;
	[SerializeField]
	private tk2dTextMesh _buttonText;

	protected DataModel _model;

	public class DataModel {
		public string messageID;
		public string titleID;
		public Action finishCB;

	}

	public DataModel CreateDataModel(string messageid, string title, Action finishCallback){
		return new DataModel(){ messageID = messageid, titleID = title, finishCB = finishCallback};
	}


	public virtual void Init (DataModel m)
	{	
		_model = m;
		_tutorialText.text = Singleton<LocalizationManager>.instance.Get(_model.messageID);
		_buttonText.text = Singleton<LocalizationManager>.instance.Get(nextText);
		
		// A null or empty titleID hides the title background instead of showing a title.
		if(!string.IsNullOrEmpty(_model.titleID)){
			_titleBackground.SetActive(true);
			_titleText.text = Singleton<LocalizationManager>.instance.Get(_model.titleID);
		}else{
			_titleBackground.SetActive(false);
		}
	}

	public void Close ()
	{
		AudioController.PlaySFX(SFXClipType.DismissText);;
		DestroyInstance();
	}

	/// <summary>
	/// finishCB runs before Destroy is requested, and a null callback is skipped.
	/// </summary>
	private void DestroyInstance ()
	{
		if(_model.finishCB!=null){
			_model.finishCB();
		}
		Destroy(gameObject);
	}
}
