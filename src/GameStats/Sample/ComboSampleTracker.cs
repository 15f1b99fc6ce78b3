/*
 * Records the combo count each time the combo generator notifies between StartSample and
 * FinishSample. It reports the total, maximum, minimum and the average of non-zero values.
 */
using System;
using BridaFen.Puzzle.DataGeneration;

namespace GameStats.Sample
{
    public class ComboSampleTracker : BaseSampleTracker<ComboController>, ISampleTracker
    {
        IntegerStatStructure comboStat;

        public ComboSampleTracker()
        {
            comboStat = new IntegerStatStructure();
        }

        public override void StartSample()
        {
            base.StartSample();

            if (myGenerator != null)
            {
                // Subscribing only while sampling keeps combos made outside a session out of the
                // stats.
                myGenerator.Notifier.Subscribe(onCombo);
            }
        }

        public override void FinishSample()
        {
            base.FinishSample();
            if (myGenerator != null)
            {
                myGenerator.Notifier.Unsubscribe(onCombo);
            }
        }

        public void ClearAllData()
        {
            comboStat.Clear();
            jsonString.Clear();
        }

        public string GetStatsAsJSON()
        {
            // The helper is cleared first so repeated calls do not append to earlier output. avg
            // is the average over non-zero values.
            jsonString.Clear();
            jsonString.AddKeyValue("tot", comboStat.Total);
            jsonString.AddKeyValue("max", comboStat.Max);
            jsonString.AddKeyValue("min", comboStat.Min);
            jsonString.AddKeyValue("avg", comboStat.Average);

            return jsonString.GetJSON();
        }

        void onCombo(ComboNotificationObject combo)
        {
            // Records the generator's CurrentCombo, not a value taken from the notification.
            comboStat.AddData(myGenerator.CurrentCombo);
        }

        public int Total { get { return comboStat.Total; } }

        public int Max { get { return comboStat.Max; } }

        public int Min { get { return comboStat.Min; } }

        public float Average { get { return comboStat.Average; } }
    }
}
