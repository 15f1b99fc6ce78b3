using UnityEngine;
using System;
using System.Collections.Generic;

using BridaFen.Puzzle.DataGeneration;

namespace GameStats.Sample
{
	/// <summary>
	/// Piece sample tracker. Tracks the pieces matched in a single slice.
	/// </summary>
	public class PieceSampleTracker: BaseSampleTracker<PieceStats>, ISampleTracker
	{

		/// <summary>
		/// The key and the statistics calculating of each piece type
		/// </summary>
		private Dictionary<BBPieceType, IntegerStatStructure> pieceStats;


		/// <summary>
		/// The collection of the piece types. Is used for a quick iteration for the Enum values
		/// </summary>
		private Array pieceTypes;
		
		/// <summary>
		/// The stop watch that track the time in sample - Is created in the constructor
		/// </summary>
		private StopWatch myWatch;
		
		/// <summary>
		/// Delta count. Counts all the PieceStats notifications in the sample
		/// </summary>
		private int deltaCount;

		/// <summary>
		/// The maximum pieces matched in single notification and single type.
		/// </summary>
		private int maxOverall;


		/// <summary>
		/// Initializes a new instance of the <see cref="GameStats.Sample.PieceSampleTracker"/> class.
		/// </summary>
		public PieceSampleTracker () : base()
		{
			// get all the piece types
			pieceTypes = Enum.GetValues( typeof( BBPieceType ) );

			// One stat entry per enum value is created here, so the Count check in GetStatsAsJSON
			// only fails when the enum is empty.
			pieceStats = new Dictionary<BBPieceType, IntegerStatStructure>();

			myWatch = new StopWatch ();

			// create a Estatistics structure for each piece type
			foreach (BBPieceType type in pieceTypes) {
				pieceStats.Add( type, new IntegerStatStructure() );
			}

		}


		/// <summary>
		/// Resets the counters and per-type stats so the tracker can be reused for a new sample.
		/// </summary>
		public void ClearAllData()
		{
			jsonString.Clear ();
			myWatch.Reset ();
			deltaCount = 0;
			maxOverall = 0;

			foreach (BBPieceType type in pieceTypes) {
				pieceStats[ type ].Clear ();
			}
		}

		/// <summary>
		/// Starts the sample. Starts the stopwatch and go subscribing to the PieceStats
		/// </summary>
		public override void StartSample ()
		{
			base.StartSample ();
			
			// With no generator the sample neither times nor subscribes, so all counts stay at
			// zero.
			if (myGenerator != null) {
				myWatch.Start();
				
				myGenerator.Subscribe( onPieceStat );
			}
		}
		
		/// <summary>
		/// Finishes the sample. Stops the stopwatch and go unsubscribing to the PieceStats
		/// </summary>
		public override void FinishSample ()
		{
			base.FinishSample ();
			
			if (myGenerator != null) {
				myWatch.Stop();
				
				// Must pair with the Subscribe in StartSample, so a later sample does not receive
				// the same notification twice.
				myGenerator.Unsubscribe( onPieceStat );
			}
		}
		
		
		/// <summary>
		/// Gets the data of the statistics as a JSON string. To be send 
		/// @see Contracts/SendDataToServer
		/// </summary>
		/// <returns>A JSON string with available statistics</returns>
		public string GetStatsAsJSON()
		{
			if (pieceStats.Count <= 0) {
				Log.ErrorNoTrace( ">>>PieceSampleTracker.GetStatsAsJSON:: No data registered");
				
				return "{}";
			}
			
			jsonString.Clear ();
			
			jsonString.AddKeyValue( "elapsed_time", myWatch.ResultInSecond );
			jsonString.AddKeyValue( "total_matches", deltaCount);
			// This counts notifications, not pieces. For example, 30 notifications over 60 s gives
			// 0.5. With zero elapsed time the float division yields Infinity, or NaN when the
			// count is also zero.
			jsonString.AddKeyValue( "matches_per_second", deltaCount / myWatch.CurrentTimeElapsedInSeconds);

			StringJSONHelper typeJSONHelper = new StringJSONHelper ();
			
			foreach (BBPieceType type in pieceTypes) {

				// The helper is reused for every type, so it is cleared before each one.
				typeJSONHelper.Clear();

				typeJSONHelper.AddKeyValue( "max", pieceStats[type].Max );
				typeJSONHelper.AddKeyValue( "avgoa", pieceStats[type].AverageOverAll );
				typeJSONHelper.AddKeyValue( "avg", pieceStats[type].Average );
				typeJSONHelper.AddKeyValue( "tot", pieceStats[type].Total );

				// The enum name becomes the key, for example
				// {"Red":{"max":..,"avgoa":..,"avg":..,"tot":..}}.
				jsonString.AddKeyObject( "" + type, typeJSONHelper.GetJSON() );

			}

			return jsonString.GetJSON ();
		}


		/// <summary>
		/// Raises the piece stat event. B-37896
		/// </summary>
		/// <param name="stat">Stat.</param>
		private void onPieceStat(PieceStats stat)
		{
			// Every notification must carry a Delta entry for every piece type, because each type
			// is read here.
			deltaCount++;

			foreach (BBPieceType type in pieceTypes) {
				pieceStats[ type ].AddData( stat.Delta[type] );

				// Tracks the largest single delta of any type. Deltas {Red:3, Blue:5} give 5.
				if ( maxOverall < stat.Delta[ type ] )
					maxOverall = stat.Delta [ type ];
			}

		}

		/// <summary>
		/// Returns the elapsed time in seconds
		/// </summary>
		/// <value>The elapsed time in seconds.</value>
		public float ElapsedTimeInSeconds
		{
			get {
				return myWatch.CurrentTimeElapsedInSeconds;
			}
		}

		/// <summary>
		/// Gets the total matches done in the sample
		/// </summary>
		/// <value>The total matches.</value>
		public int TotalMatches
		{
			get {
				return deltaCount;
			}
		}

		/// <summary>
		/// Gets the matches per second in the sample
		/// </summary>
		/// <value>The matches per second.</value>
		public float MatchesPerSecond
		{
			get {
				return deltaCount / myWatch.CurrentTimeElapsedInSeconds;
			}
		}

		/// <summary>
		/// Gets the max pieces reported of any type
		/// </summary>
		/// <value>The max over all.</value>
		public int MaxOverAll
		{
			get {
				return maxOverall;
			}
		}
		
		/// <summary>
		/// Gets the max pieces reported of the type.
		/// </summary>
		/// <returns>The max.</returns>
		/// <param name="type">Type.</param>
		public int Max( BBPieceType type ) {
			return pieceStats[ type ].Max;			
		}
		
		/// <summary>
		/// Averages matched of all slices in sample of the type
		/// </summary>
		/// <returns>The over all.</returns>
		/// <param name="type">Type.</param>
		public float AverageOverAll( BBPieceType type )
		{
			return pieceStats[ type ].AverageOverAll;
		}
		
		/// <summary>
		/// Average of piece matched in seconds
		/// </summary>
		/// <returns>The average.</returns>
		/// <param name="type">Type.</param>
		public float Average( BBPieceType type )
		{
			return pieceStats[ type ].Average;
		}
		
		/// <summary>
		/// Matches reported of the type
		/// </summary>
		/// <returns>The total.</returns>
		/// <param name="type">Type.</param>
		public int Total( BBPieceType type )
		{
			return pieceStats[ type ].Total;
		}

	}
}
