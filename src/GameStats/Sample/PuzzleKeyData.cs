using UnityEngine;
using System.Collections.Generic;

using LitJson;

namespace GameStats.Sample
{
	/// <summary>
	/// Puzzle key data. This holds the maximum values reached in the puzzle
	/// </summary>
	public class PuzzleKeyData: BaseKeyData
	{
		//  int
		private int _maxMatchesMade;
		// float
		private float _maxAttackDamage;
		// int
		private int _maxCombo;

		public PuzzleKeyData () : base()
		{
		}
	
		// Adding keys to Dictionary
		protected override void setupDictionary ()
		{
			// Values are kept as strings so GetDataAsJSON can write them out directly, and every
			// key exists before any setter runs.
			dictData.Add("MaxMatchesMade", string.Empty );
			dictData.Add ("MaxAttackDamage", string.Empty );
			dictData.Add ("MaxCombo", string.Empty );
		}
	
		/// <summary>
		/// Gets or sets the max matches made in single slice
		/// </summary>
		/// <value>The max matches made.</value>
		public int MaxMatchesMade {
			get { return _maxMatchesMade; }
			set { 
				// The string is formatted with the current culture, and SetJSONData parses it back
				// with the same culture.
				dictData ["MaxMatchesMade"] = string.Empty + value ;
				_maxMatchesMade = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the max attack damage.
		/// </summary>
		/// <value>The max attack damage.</value>
		public float MaxAttackDamage {
			get { return _maxAttackDamage; }
			set { 
				dictData ["MaxAttackDamage"] = string.Empty + value;
				_maxAttackDamage = value;
			}
		}

		/// <summary>
		/// Gets or sets the max combo in any slice
		/// </summary>
		/// <value>The max combo.</value>
		public int MaxCombo {
			get { return _maxCombo; }
			set { 
				dictData ["MaxCombo"] = string.Empty + value;
				_maxCombo = value;
			}
		}

		/// <summary>
		/// Gets the data as json.
		/// </summary>
		/// <returns>The data as json string</returns>
		public override string GetDataAsJSON ()
		{
			// Cleared first so repeated calls do not add the keys again.
			jsonHelper.Clear ();

			// Keys come out in dictionary enumeration order, which callers should not rely on.
			foreach (string elem in dictData.Keys) {
				jsonHelper.AddKeyValue (elem, dictData [elem]);
			}

			return jsonHelper.GetJSON ();
		}

		/// <summary>
		/// Sets the data of the key using a JSON object
		/// </summary>
		/// <param name="jData">Data formatted in Json with LitJson.JsonData.</param>
		public override void SetJSONData (JsonData jData)
		{
			if (jData == null) {
				Log.ErrorNoTrace (">>>PuzzleKeyData.SetJSONData:: Data is Null");
				return;
			}

			// A missing key only logs a warning and leaves that value unchanged. Values must be
			// JSON strings, because the cast to string fails on a JSON number.
			if (jData.Contains ("MaxMatchesMade")) {
				MaxMatchesMade = int.Parse( (string)jData ["MaxMatchesMade"] );
			} else {
				Log.WarningNoTrace( ">>>PuzzleKeyData.SetJSONData:: Data doesn't contain MaxMatchesMade" );
			}

			if (jData.Contains ("MaxAttackDamage")) {
				MaxAttackDamage = float.Parse( (string)jData ["MaxAttackDamage"] );
			} else {
				Log.WarningNoTrace( ">>>PuzzleKeyData.SetJSONData:: Data doesn't contain MaxAttackDamage" );
			}


			if (jData.Contains ("MaxCombo")) {
				MaxCombo = int.Parse( (string)jData ["MaxCombo"] );
				
			} else {
				Log.WarningNoTrace( ">>>PuzzleKeyData.SetJSONData:: Data doesn't contain MaxCombo" );
			}

		}
		
	}
}
