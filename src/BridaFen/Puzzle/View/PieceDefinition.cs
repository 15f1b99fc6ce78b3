/*
 * Holds serializable per-piece-type visual data, plus a PieceViewDefinition that maps each
 * BBPieceType to its PieceDefinition through the EditorFriendlyDictionary base. The map is backed
 * by a list of pairs edited in the inspector. The overrides expose that list by index and count,
 * and give null as the value for a missing key.
 */
using System;
using System.Collections.Generic;

using BridaFen.Common;
using UnityEngine;

namespace BridaFen.Puzzle.View
{
	[Serializable]
	public class PieceDefinition
	{
		public BBPieceType Type;
		public Color RepresentativeColor;
		public string StaticImage;
		public string OffStaticImage;
		public string AnimationName;
		public string MatchHighlightAnimation;
		public SFXClipType ExplosionSFX;
		public ExplosionDefinition[] Explosion;
	}
	
	public class PieceViewDefinition : EditorFriendlyDictionary<BBPieceType, PieceDefinition>
	{
		[Serializable]
		protected class PiecePair : MyPair<BBPieceType, PieceDefinition> 
		{
		
		}

		[SerializeField]
		protected List<PiecePair> definitions;
	
		protected override MyPair<BBPieceType, PieceDefinition> getValueAt(int index)
		{
			return definitions[index];
		}
	
		protected override int getCount()
		{
			return definitions.Count;
		}
	
		protected override PieceDefinition getDefaultValue()
		{
			return null;
		}
		
		/// <summary>
		/// After the list is cleared and set to null, getCount and getValueAt would throw, so
		/// neither can be used once onFinish has run.
		/// </summary>
		protected override void onFinish()
		{
			definitions.Clear();
			definitions = null;
		}
	}
}
