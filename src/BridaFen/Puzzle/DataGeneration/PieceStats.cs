/*
 * Counts the pieces removed by resolved matches. For each match, gatherPieces opens a recording
 * window that empties the per-match pack, adds each piece's kind and world position to both the
 * cumulative and per-match packs, then closes the window. Closing raises an event carrying this
 * object and, when tracking is on, folds the per-match pack into per-kind counts and on-color and
 * off-color tallies. The recording flag enforces this order, because additions made outside a
 * window are dropped with a warning. ListenModel(true) must be called for any match to arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.Model.Matches;

namespace BridaFen.Puzzle.DataGeneration
{
	public class PieceStatsEventCBC: ParamEventCBC<PieceStats> {}

	public class PieceStats : BaseMC<PuzzleMatrixModel>
	{
		[ SerializeField ] private PieceStatsEventCBC	_notifier;
		[ SerializeField ] private bool	trackAnalytics;

		private bool					_listenModel = false;
		private bool recording;
		
		/// <summary>
		/// stats grows across every match and nothing in this class resets it; delta holds only the
		/// pieces of the latest match.
		/// </summary>
		private BBPiecePack				stats = new BBPiecePack();
		private BBPiecePack				delta = new BBPiecePack();

		/// <summary>
		/// For each kind, first counts the tracked matches that contained that kind; second is not
		/// touched here.
		/// </summary>
		private Dictionary <BBPieceType, IntIntPair> sumary = new Dictionary <BBPieceType, IntIntPair>();
		
		private int onColorMatches;
		private int offColorMatches;

		#region construction
		protected override void Awake()
		{
			base.Awake();
			_notifier = this.CheckComponent( _notifier );
		}
		#endregion
		
		#region listeners
		public void ListenModel( bool listen )
		{
			if( listen )
			{
				if( !_listenModel )
				{
					myModel.Notifier.Subscribe( onPuzzleNotify );
				}
			}
			else if( _listenModel )
			{
				myModel.Notifier.Unsubscribe( onPuzzleNotify );
			}
			_listenModel = listen;
		}
		#endregion
		
		#region custom methods
		private void	onPuzzleNotify( PuzzleNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PuzzleNotificationType.ResolvedItem:
				gatherPieces( notification.Match );
				break;
			}
		}
		
		private void gatherPieces( MatchItem item )
		{
			startDelta();
			for( int i = 0; i < item.PieceCount; i++)
			{
				PieceActiveModel piece = item[ i];
				addStat( piece.Type, piece.transform.position);
			}
			stopDelta();
		}
		
		/// <summary>
		/// Adds quantity entries at the origin, so they raise counts and also pull the pack's mean
		/// Position toward zero.
		/// </summary>
		private void addStat( BBPieceType type, int quantity)
		{
			if( !isStarted() )
			{
				return;
			}
			
			for( int i = 0; i < quantity; i++)
			{
				addStat( type, Vector3.zero);
			}
		}
		
		private void addStat( BBPieceType type, Vector3 position)
		{
			if( !isStarted() )
			{
				return;
			}
			
			stats.Add( type, position);
			delta.Add( type, position);
		}
		
		
		private bool isStarted()
		{
			if( !recording )
			{
				Log.Warning( ">>>PieceStats.AddStat:: Delta not started" );
			}
			return recording;
		}

		private void startDelta()
		{
			delta.Reset();
			recording = true;
		}
		
		private void stopDelta()
		{
			// Subscribers run while Delta still holds this match's pieces and before the analytics
			// are folded in.
			_notifier.RaiseEvent( this );
			recording = false;

			if(trackAnalytics)
				addSampleAnalytics();
		}
		#endregion 

		#region accessors
		public BBPiecePack Stats { get{ return stats; } }
		public BBPiecePack Delta { get{ return delta; } }
		public Dictionary <BBPieceType, IntIntPair> Sumary { get { return sumary; } }
		public int	Total { get{ return stats.Total; } }
		public bool	isListening { get{ return _listenModel; } }

		public bool TrackAnalytics {
			get {
				return trackAnalytics;
			}
			set {
				trackAnalytics = value;
			}
		}

		public void ResetOnOffColorCount()
		{
			onColorMatches = 0;
			offColorMatches = 0;
		}

		public int OnColorMatchCount
		{
			get { return onColorMatches; }
		}

		public int OffColorMatchCount
		{
			get { return offColorMatches; }
		}

		private void addSampleAnalytics()
		{
			// A match that contains any special piece is left out of the summary and the color
			// tallies entirely.
			if(!delta.ContainSpecial)
			{
				foreach( BBPieceType type in delta.PieceTypes)
				{
					if(!sumary.ContainsKey(type))
					{
						sumary.Add( type, new IntIntPair());
					}
					// first rises once per match for each kind it contains, while the color
					// tallies add that kind's piece count; for example, a four-piece single-kind
					// match adds 1 and 4.
					sumary[type].first++;

					// A kind counts as on-color when the local unit classes include the unit class
					// converted from that kind.
					if (TemporaryGlobalController.LocalUnitClasses.HasClass (UnitConstants.ConvertPieceTypeToUnitClass (type))) {
						onColorMatches += delta [type];
					} else {
						offColorMatches += delta [type];
					}
				}
			}
		}
		#endregion
		
		#region notifications
		public void Subscribe( Action<PieceStats> action ){ _notifier.Subscribe( action ); }
		public void SubscribeAfter( Action<PieceStats> action ){ _notifier.SubscribeAfter( action ); }
		public void Unsubscribe( Action<PieceStats> action ){ _notifier.Unsubscribe( action ); }
		public void ClearSubscriptions(){ _notifier.ClearSubscriptions(); }
		#endregion
	}
}
