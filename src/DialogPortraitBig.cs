/*
 * Extends the text popup with an instruction image: Init fills the base texts, then loads the
 * sprite named by the model's imageUrl.
 */
using UnityEngine;
using System;

public class DialogPortraitBig : DialogPortrait {
	[SerializeField]
	private RemoteSpriteLoader _tutorialInstructionImg;
	
	public new class DataModel : DialogPortrait.DataModel {
		public string imageUrl;
	}
	
	public DataModel model
	{
		get {
			return _model as DataModel;
		}
	}
	
	public DataModel CreateDataModel(string messageid, string image, string title, Action finishCallback=null){
		return new DataModel(){ messageID = messageid, titleID = title, imageUrl = image, finishCB = finishCallback};
	}



	public override void Init (DialogPortrait.DataModel m)
	{	
		base.Init(m);
		
		// model casts the stored base model, so Init must receive a DialogPortraitBig.DataModel
		// for imageUrl to be read.
		_tutorialInstructionImg.LoadAsset(SpriteLoader.Type.TutorialInstruction,model.imageUrl, null);
	}

}
