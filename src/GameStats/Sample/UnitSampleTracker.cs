using UnityEngine;

namespace GameStats.Sample
{
	/// <summary>
	/// Unit sample tracker. For UnitController embedded in a DataModelGenerator
	/// </summary>
	public class UnitSampleTracker: BaseSampleTracker<UnitController>, ISampleTracker
	{

		private FloatStatStructure attackDealedStat;
		private FloatStatStructure skillChargeStat;

		/// <summary>
		/// Initializes a new instance of the <see cref="GameStats.Sample.UnitSampleTracker"/> class.
		/// </summary>
		public UnitSampleTracker () : base()
		{
			attackDealedStat = new FloatStatStructure();
			skillChargeStat = new FloatStatStructure();
		}

		/// <summary>
		/// Raises the start sample event. Subscribe to the DataModel changes
		/// </summary>
		public override void StartSample ()
		{
			base.StartSample ();

			// onAnyChange reads myGenerator.model without a null check. This is safe to rely on
			// only because it is subscribed here when myGenerator exists.
			if (myGenerator != null)
				myGenerator.model.Subscribe( onAnyChange );
		}

		/// <summary>
		/// Raises the finish sample event. Unsubscribe the DataModel changes
		/// </summary>
		public override void FinishSample ()
		{
			base.FinishSample ();
			
			if (myGenerator != null)
				myGenerator.model.Unsubscribe( onAnyChange );
		}

		public void ClearAllData()
		{
			attackDealedStat.Clear ();
			skillChargeStat.Clear ();
			jsonString.Clear ();
		}

		/// <summary>
		/// Gets the collected statistics as a JSON string.
		/// </summary>
		/// <returns>The stats as JSON</returns>
		public string GetStatsAsJSON()
		{
			// The result has the shape {"Attack":{"tot","max","min","avg"},"Skill":{...}}.
			jsonString.Clear ();

			StringJSONHelper statJSON = new StringJSONHelper ();

			statJSON.AddKeyValue ("tot", attackDealedStat.Total );
			statJSON.AddKeyValue ("max", attackDealedStat.Max );
			statJSON.AddKeyValue ("min", attackDealedStat.Min );
			statJSON.AddKeyValue ("avg", attackDealedStat.Average );

			jsonString.AddKeyObject ("Attack", statJSON.GetJSON () );

			// The helper is reused for the skill block, so it is cleared after the attack block.
			statJSON.Clear();

			statJSON.AddKeyValue ("tot", skillChargeStat.Total );
			statJSON.AddKeyValue ("max", skillChargeStat.Max );
			statJSON.AddKeyValue ("min", skillChargeStat.Min );
			statJSON.AddKeyValue ("avg", skillChargeStat.Average );
			
			jsonString.AddKeyObject ("Skill", statJSON.GetJSON () );

			return jsonString.GetJSON ();
		}


		/// <summary>
		/// Raises any DataModel event.
		/// </summary>
		/// <param name="data">Data.</param>
		private void onAnyChange(DataModelNotificationType data)
		{
			// Only ReceiveSkillCharge is recorded. Every other notification type is ignored.
			switch (data) {
			case DataModelNotificationType.ReceiveSkillCharge:
				skillChargeStat.AddData( myGenerator.model.LastSkillCharge );
				break;
			}
		}

		public float TotalAttackDamage
		{
			get {
				return attackDealedStat.Total;
			}
		}

		public float MaxAttack
		{
			get {
				return attackDealedStat.Max;
			}
		}

		public float MinAttack
		{
			get {
				return attackDealedStat.Min;
			}
		}

		public float AverageAttack
		{
			get {
				return attackDealedStat.Average;
			}
		}


		public float TotalSkillCharge
		{
			get {
				return skillChargeStat.Total;
			}
		}
		
		public float MaxSkillCharge
		{
			get {
				return skillChargeStat.Max;
			}
		}
		
		public float MinSkillCharge
		{
			get {
				return skillChargeStat.Min;
			}
		}
		
		public float AverageSkillCharge
		{
			get {
				return skillChargeStat.Average;
			}
		}

	}
}
