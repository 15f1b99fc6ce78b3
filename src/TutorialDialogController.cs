/*
 * Runs one tutorial step as an overlay dialog made of ordered sub-steps from the step metadata.
 * InitializePrimitive sorts the step's entries by DataOrder, and ShowPrimitive starts at sub-step
 * 0. UpdateSubStep opens a big portrait for an entry with an image, a small one for an entry with
 * text, or lifts a highlighted element into this dialog's layer. Closing a portrait calls
 * AfterDialogFlowFinished, which advances. Running past the last entry, or reaching an entry with
 * nothing to show, calls Close, which logs timing, removes the arrow, restores highlighted
 * elements and pops the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using Tutorial;
using Analytics;
using BridaFen.Common.Singleton;


public class TutorialDialogController : DialogController {

	/// <summary>
	/// Local height at which the arrow sits above the highlighted element's origin.
	/// </summary>
	private const int arrowDistance=100 ;

	public class DataModel : DialogController.DataModel
	{
		public DialogSplitterType _splitter;
		public TutorialStepType _step;
		public Dictionary<StepDataHighlight,GameObject>_elements;
		public List<GameTutorialStepDataModel> _stepData;
		public Camera _camera;
		public bool _showArrow;

		public override DialogType type {
			get {
				return DialogType.BBTutorialDialogOverlay;
			}
		}

		public override DialogSplitterType splitter {
			get {
				return _splitter;
			}
		}
	}
	
	public new DataModel model{
		get {
			return base.model as DataModel;
		}
	}

	[SerializeField]
	private GameObject ArrowPrefab;

	/// <summary>
	/// Defaults to a semi-transparent splitter with the arrow shown; a null camera makes
	/// highlighting use Camera.main for the screen position.
	/// </summary>
	public static DataModel CreateDataModel(TutorialStepType step , Dictionary<StepDataHighlight,GameObject> elements, Camera camera=null){
		return new DataModel(){_step = step,_elements=elements,_splitter = DialogSplitterType.SemiTransparent, _camera = camera,_showArrow = true};
	}

	[SerializeField]
	private GameObject elementsContainer;

	private DialogPortrait _dialogSmall;
	[SerializeField]
	private GameObject _dialogSmallPrefab;
	private DialogPortraitBig _dialogBig;
	[SerializeField]
	private GameObject _dialogBigPrefab;

	private GameObject _arrowInstance;
	private List<ElementClass> _objectsOverLayer;
	/// <summary>
	/// Snapshot of a highlighted element taken before it is moved, used by RestoreObjects to put
	/// back its parent, layer and local position.
	/// </summary>
	private class ElementClass {
		public GameObject element;
		public Camera camera;
		public Vector3 originalLocalPos;
		public Vector3 originalPosition;
		public Transform originalParent;
		public LayerMask originalLayer;
		public Vector3 screenPosition;	
	}

	private LayerMask CurrentLayer;
	/// <summary>
	/// Index into model._stepData of the entry being shown; starts at 0.
	/// </summary>
	private int SubStepCount;
	private float _startTime;
	private float _stopTime;

	/// <summary>
	/// The dialog's own layer is recorded so highlighted elements and the arrow prefab are drawn on
	/// it.
	/// </summary>
	void Start(){
		CurrentLayer = gameObject.layer;
		ArrowPrefab.layer = CurrentLayer;
		gameObject.layer = CurrentLayer;
	}
	
	protected override System.Collections.IEnumerator InitializePrimitive ()
	{
		yield return StartCoroutine (base.InitializePrimitive ());

		_objectsOverLayer = new List<ElementClass>();
		// A step missing from the metadata leaves _stepData null, so the first UpdateSubStep
		// closes the dialog at once.
		if(!GameDataModelController.TutorialStep.ExistModel((int) model._step)){
			Log.ErrorNoTrace("STEP DOESN'T EXIST IN METADATA");
			yield break;
		}
		GameTutorialStepModel stepModel = GameDataModelController.TutorialStep[(int) model._step];
		// Sorts the metadata list in place, so the sub-step index follows DataOrder in ascending
		// order.
		stepModel.Data.Sort((a,b)=>Comparer.Default.Compare(a.DataOrder,b.DataOrder));
		yield return CommonWaitForSeconds.waitZero;
		model._stepData = stepModel.Data;

		// Start of the interval reported as step_time when the dialog closes.
		_startTime = Time.time;
	}

	protected override System.Collections.IEnumerator ShowPrimitive (bool animate)
	{
		yield return StartCoroutine (base.ShowPrimitive (animate));
		UpdateSubStep(SubStepCount);
	}


	protected override System.Collections.IEnumerator HidePrimitive (bool animate)
	{
		yield return StartCoroutine(base.HidePrimitive(animate));
	}

	/// <summary>
	/// True while SubStepCount points at an existing entry.
	/// </summary>
	private bool CheckElementsCount
	{
		get{
			return model._stepData!=null && model._stepData.Count>SubStepCount;
		}
	}

	/// <summary>
	/// An image entry takes precedence over text, and text over a highlight. Example with three
	/// entries: index 3 fails the count check and closes the dialog.
	/// </summary>
	private void UpdateSubStep(int stepCount){

		SubStepCount = stepCount;

		if(!CheckElementsCount){
			Close();
			return;
		}

		GameTutorialStepDataModel DataStep = model._stepData[stepCount];

		if(!string.IsNullOrEmpty(DataStep.ImgUrl)){

			_dialogBig =(Instantiate(_dialogBigPrefab) as GameObject).GetComponent<DialogPortraitBig>();

			string keyText = !string.IsNullOrEmpty(DataStep.KeyText)?DataStep.KeyText : string.Empty;
			string keyTitle = !string.IsNullOrEmpty(DataStep.TextModel.Title)?DataStep.TextModel.Title:string.Empty;
			string url = DataStep.ImgUrl;
			DialogPortraitBig.DataModel dmBig = _dialogBig.CreateDataModel(keyText,url,keyTitle,AfterDialogFlowFinished);
			_dialogBig.Init(dmBig);
			_dialogBig.transform.parent = transform;
			_dialogBig.transform.localPosition = Vector3.zero;

		}else if(!string.IsNullOrEmpty(DataStep.KeyText)){
			_dialogSmall =(Instantiate(_dialogSmallPrefab) as GameObject).GetComponent<DialogPortrait>();

			string keyText = !string.IsNullOrEmpty(DataStep.KeyText)?DataStep.KeyText : string.Empty;
			string keyTitle = !string.IsNullOrEmpty(DataStep.TextModel.Title)?DataStep.TextModel.Title:string.Empty;
			DialogPortrait.DataModel dmSmall = _dialogSmall.CreateDataModel(keyText,keyTitle,AfterDialogFlowFinished);
			_dialogSmall.Init(dmSmall);
			_dialogSmall.transform.parent = transform;
			_dialogSmall.transform.localPosition = Vector3.zero;

		}else if(DataStep.HighlightType != StepDataHighlight.None && model._elements != null){
			//Restore previous elements
			RestoreObjects();
			// _elements must contain the entry's HighlightType key, since the dictionary indexer
			// is used directly; a null value skips highlighting without closing.
			if(model._elements[DataStep.HighlightType] != null){
				AddObjectsOverLayer(model._elements[DataStep.HighlightType]);
				if(model._showArrow && model._elements.Count >= SubStepCount){
					RemoveArrow();
					DisplayArrow( model._elements[DataStep.HighlightType]);
				}
			}
		}else{
			Close();
		}
	}

	/// <summary>
	/// Checks the current index, then advances; UpdateSubStep closes if the next index is past the
	/// end. For example, at index 2 of three entries, the call with 3 closes.
	/// </summary>
	private void AfterDialogFlowFinished(){
		if(CheckElementsCount){
			UpdateSubStep(SubStepCount + 1);	
		}else{
			Close();
		}
	}

	/// <summary>
	/// Only one element is highlighted at a time: the list is cleared, and the screen position is
	/// taken with the model's camera, or Camera.main, before any reparenting.
	/// </summary>
	private void AddObjectsOverLayer (GameObject element)
	{
		_objectsOverLayer.Clear();
		ElementClass temp = new ElementClass();
		temp.element = element;
		temp.camera = (model._camera != null) ? model._camera : Camera.main;
		temp.originalPosition = element.transform.position;
		temp.originalLocalPos = element.transform.localPosition;
		temp.originalParent = element.transform.parent;
		temp.originalLayer = element.layer;
		temp.screenPosition = temp.camera.WorldToScreenPoint(temp.originalPosition);
		_objectsOverLayer.Add (temp);

		DoHighLightElements ();
	}

	/// <summary>
	/// Reparents each element under elementsContainer on this dialog's layer and converts the saved
	/// screen position back through the frontend camera, so the element appears where it was on
	/// screen. Local z is then set to -1 to place it in front.
	/// </summary>
	private void DoHighLightElements ()
	{
		Camera camera = BBFrontend.instance.frontendCamera.camera;
		for (int i = 0; i < _objectsOverLayer.Count; i ++) {
			GameObject temp = _objectsOverLayer [i].element;
			temp.transform.parent = elementsContainer.transform;
			temp.SetLayerRecursively(CurrentLayer);
			temp.transform.position = new Vector3(camera.ScreenToWorldPoint(_objectsOverLayer[i].screenPosition).x,
			                                      camera.ScreenToWorldPoint(_objectsOverLayer[i].screenPosition).y,camera.ScreenToWorldPoint(_objectsOverLayer[i].screenPosition).z);
			temp.transform.localPosition = new Vector3(temp.transform.localPosition.x,temp.transform.localPosition.y,-1f);
		}
	}

	/// <summary>
	/// Undoes DoHighLightElements from the snapshot; restoring the original parent together with
	/// the local position returns the element to its old spot.
	/// </summary>
	private void RestoreObjects ()
	{
		if (_objectsOverLayer != null){
			for (int i = 0; i < _objectsOverLayer.Count; i ++) {
				_objectsOverLayer[i].element.transform.parent = _objectsOverLayer[i].originalParent;
				_objectsOverLayer[i].element.SetLayerRecursively(_objectsOverLayer[i].originalLayer);
				_objectsOverLayer[i].element.transform.localPosition = _objectsOverLayer[i].originalLocalPos;
			}
		}

		_objectsOverLayer.Clear();
	} 
	/// <summary>
	/// Parents a new arrow instance to the element so it moves with it, and gives it the element's
	/// layer.
	/// </summary>
	public void DisplayArrow(GameObject element)
	{	
		_arrowInstance = GameObject.Instantiate(ArrowPrefab) as GameObject;
		_arrowInstance.transform.parent = element.transform;
		_arrowInstance.layer = element.layer;
		_arrowInstance.transform.localPosition = new Vector3(0f,arrowDistance,-10f);
	}

	public void RemoveArrow()
	{	
		if(_arrowInstance != null){
			Destroy(_arrowInstance);
		}
	}
	
	/// <summary>
	/// Elements are restored before the pop so they return to their original parents and layers.
	/// </summary>
	public void Close()
	{
		BBAnalyticsTutorialLog();
		RemoveArrow();
		RestoreObjects();
		HeavySingleton<BBFrontend>.instance.PopDialog();
	}

	/// <summary>
	/// step_time is the seconds between the end of InitializePrimitive and this call. framerate
	/// joins max, min and current FPS with semicolons when the meter is enabled, and is a fixed
	/// string otherwise.
	/// </summary>
	private void BBAnalyticsTutorialLog()
	{
		_stopTime = Time.time;
		StringJSONHelper json = new StringJSONHelper() ;
		json["battle_id"] = Singleton<UserProfileManager>.instance.UserProfile.battleId;
		json["epid"] = Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.eventPointId;
		json["tutorial_id"] = model._step.ToString();
		if(AppConfig.enableFPS){
			json["framerate"] = BridaFen.Utils.FPS.FPSMeter.MaxFPS + ";" + BridaFen.Utils.FPS.FPSMeter.MinFPS + ";" + BridaFen.Utils.FPS.FPSMeter.CurrentFPS;
		}else{
			json["framerate"] = 30 +";"+ 0 + ";"+ 60;
		}
		json["step_time"] = (_stopTime - _startTime);
		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("TUTORIAL", json);
	}

}
