/*
 * Draws editor gizmos around the camera's position: one box for the native resolution and one for
 * each listed aspect ratio, so screen coverage can be compared in the Scene view. Awake either
 * removes the object during play, or finds a camera, rebuilds the aspect list with five presets,
 * and copies the resolution and fit mode from a tk2dCamera on that camera. OnDrawGizmos reads the
 * resulting _resolution and _aspects each time it draws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.Common.Screen
{
	
	[ExecuteInEditMode]
	public class CameraScreenVisualizer : MonoBehaviour {

		[SerializeField]
		private Camera _camera;
		[SerializeField]
		private Vector2 _resolution;
		[SerializeField]
		private float _depth = 500f;
		[SerializeField]
		private Color _nativeColor = Color.black;
		[SerializeField]
		private Boolean _viewNative = true;
		[SerializeField]
		private Boolean _destroyIfPlaying =true;
		
		/// <summary>
		/// Hidden in the Inspector but still serialized; the public Aspects property hands out this
		/// same list, so edits made through it change what is drawn.
		/// </summary>
		[SerializeField, HideInInspector]
		private List<AspectRatioData> _aspects = new List<AspectRatioData>();
		
		/// <summary>
		/// The order matters: AdaptToTK needs the camera that FindCamera sets, and it sets fit
		/// types on the list that AddCommon has just rebuilt, so any custom entries are replaced
		/// whenever Awake runs.
		/// </summary>
		private void Awake () {
			if( Application.isPlaying && _destroyIfPlaying){
				GameObject.Destroy(this.gameObject);
				return;
			}
			FindCamera();
			AddCommon();
			AdaptToTK();
		}

		/// <summary>
		/// Keeps an already assigned camera and only searches the scene when the field is empty.
		/// </summary>
		public void FindCamera(){
			if(_camera == null){
				_camera = GameObject.FindObjectOfType<Camera>();
			}				
		}
		
		public void AddCommon(){
			// Clearing first keeps repeated calls from piling up duplicate presets.
			_aspects.Clear();
			
			AspectRatioData data = new AspectRatioData();
			data.Name = "4 : 3";
			data.Aspect = new Vector2(4f, 3f);
			data.FitType = AspectFit.FitHeight;
			data.ViewColor = Color.green;
			data.ShowRatio = true;
			_aspects.Add(data);
			
			AspectRatioData data1 = new AspectRatioData();
			data1.Name = "3 : 2";
			data1.Aspect = new Vector2(3f, 2f);
			data1.FitType = AspectFit.FitHeight;
			data1.ViewColor = Color.blue;
			data1.ShowRatio = true;
			_aspects.Add(data1);
			
			AspectRatioData data2 = new AspectRatioData();
			data2.Name = "8 : 5";
			data2.Aspect = new Vector2(8f, 5f);
			data2.FitType = AspectFit.FitHeight;
			data2.ViewColor = Color.cyan;
			data2.ShowRatio = true;
			_aspects.Add(data2);
			
			AspectRatioData data3 = new AspectRatioData();
			data3.Name = "5 : 3";
			data3.Aspect = new Vector2(5f, 3f);
			data3.FitType = AspectFit.FitHeight;
			data3.ViewColor = Color.yellow;
			data3.ShowRatio = true;
			_aspects.Add(data3);
			
			AspectRatioData data4 = new AspectRatioData();
			data4.Name = "16 : 9";
			data4.Aspect = new Vector2(16f, 9f);
			data4.FitType = AspectFit.FitHeight;
			data4.ViewColor = Color.red;
			data4.ShowRatio = true;
			_aspects.Add(data4);
			
		}
		
		/// <summary>
		/// Appends a 1:1 placeholder entry without touching existing ones.
		/// </summary>
		public void AddAspect(){
			AspectRatioData data;
			data = new AspectRatioData();
			data.Name = "- -";
			data.Aspect = new Vector2(1f, 1f);
			data.FitType = AspectFit.FitHeight;
			data.ViewColor = Color.cyan;
			data.ShowRatio = true;
			_aspects.Add(data);
		}
		
		public void ClearAspects(){
			_aspects.Clear();
		}
		
		public void AdaptToTK(){
			if(_camera == null){
				Log.WarningNoTrace(">>>CameraScreenVisualizer.AdaptToTK:: Camera not Set. Please set a Camera First.");
				return;
			}
			tk2dCamera tkCam = _camera.GetComponent<tk2dCamera>();
			if(tkCam == null){
				Log.WarningNoTrace(">>>CameraScreenVisualizer.AdaptToTK:: Could not find any tk2dCamera.");
				return;
			}
			
			// The native resolution is copied before the switch because the FitVisible branch
			// divides by it.
			_resolution = tkCam.NativeResolution;
			switch( tkCam.CurrentResolutionOverride.autoScaleMode){
				case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
					for(int i = 0, cnt = _aspects.Count; i < cnt; i++){
						_aspects[i].FitType = AspectFit.FitHeight;
					}
					break;
				case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
					for(int i = 0, cnt = _aspects.Count; i < cnt; i++){
						_aspects[i].FitType = AspectFit.FitWidth;
					}
					break;
				case tk2dCameraResolutionOverride.AutoScaleMode.FitVisible:
					// Each entry whose FinalSize width/height ratio is below the native ratio
					// becomes FitWidth, and anything else, equal ratios included, becomes
					// FitHeight; for a 1024x768 native size the threshold is 1.333.
					for(int i = 0, cnt = _aspects.Count; i < cnt; i++){
						Vector3 f = _aspects[i].FinalSize(_resolution);
						float ratio = _resolution.x/_resolution.y;
						float fRatio = f.x/f.y;
						if( fRatio < ratio ){
							_aspects[i].FitType = AspectFit.FitWidth;
						}else{
							_aspects[i].FitType = AspectFit.FitHeight;
						}
					}
					break;
				default:
					break;
			}
		}
		
		public Boolean ViewNative{
			get{ return _viewNative; }
		}
		
		public Vector2 GivenResolution{
			get{ return _resolution;}
		}
		
		/// <summary>
		/// Falls back to this object's own position when no camera is set.
		/// </summary>
		public Vector3 VisualPosition{
			get{
				Vector3 p = this.transform.position; 
				if( _camera != null){
					p = _camera.transform.position;
				}
				return p;
			}
		}
		
		public List<AspectRatioData> Aspects{
			get{ return _aspects; }
		}
		
		private void OnDrawGizmos () {
			
			Vector3 p = VisualPosition;
			
			if(_viewNative){
				Gizmos.color = _nativeColor;
				Gizmos.DrawWireCube(p , new Vector3(_resolution.x , _resolution.y,_depth));
			}
			for(int i= 0, cnt = _aspects.Count; i < cnt; i ++){
				
				AspectRatioData data = _aspects[i];
				if(!data.ShowRatio)
					continue;
					
				Gizmos.color = data.ViewColor;
				Vector3 f = data.FinalSize(_resolution);
				Gizmos.DrawWireCube(p , new Vector3(f.x , f.y, _depth) );
				
				// The texture is drawn at its pixel size, centred on p: a 200x100 texture spans
				// p.x-100 to p.x+100 and p.y-50 to p.y+50.
				if(data.VisualAid != null && data.ShowVisualAid){
					int w = data.VisualAid.width;
					int h = data.VisualAid.height;
					Gizmos.DrawGUITexture(new Rect(p.x - (w/2f), p.y - (h/2f) , w , h) , data.VisualAid);
				}
			}
			
			
		}
	}
}
