using System;
using UnityEngine;

namespace BridaFen.Common.Screen
{
	/// <summary>
	/// One screen aspect outlined by CameraScreenVisualizer, with an optional picture drawn over it.
	/// </summary>
	[Serializable]
	public class AspectRatioData {
		public string Name;
		public Vector2 Aspect;
		public AspectFit FitType;
		public Color ViewColor;
		public bool ShowRatio;
		public Texture VisualAid;
		public bool ShowVisualAid;
		
		/// <summary>
		/// The outline's size for a native resolution: the fitted side keeps its native length and
		/// the other follows the aspect, e.g. 16 : 9 fitted to a height of 768 gives 1365.3 x 768.
		/// </summary>
		public Vector3 FinalSize(Vector2 resolution){
			if(FitType == AspectFit.FitHeight){
				return new Vector3(resolution.y * Aspect.x / Aspect.y, resolution.y, 0f);
			}
			return new Vector3(resolution.x, resolution.x * Aspect.y / Aspect.x, 0f);
		}
	}
}
