/*
 * Keeps running statistics for float samples: total, minimum, maximum, count and zero count, from
 * which two averages follow.
 */
using BridaFen.Puzzle.DataGeneration;

namespace GameStats.Sample
{
    public class FloatStatStructure
    {
        private float min;
        private float max;
        private float total;
        private int dataCount;
        private int zeroCount;

        public FloatStatStructure()
        {
        }

        public void AddData(float data)
        {
            total += data;

            if (min > data)
            {
                min = data;
            }

            if (max < data)
            {
                max = data;
            }

            dataCount ++;
            if (data == 0)
            {
                zeroCount ++;
            }
        }

        /// <summary>
        /// After Clear with no data, the sentinel reads as 0.
        /// </summary>
        public float Min { get { return min == float.MaxValue ? 0f : min; } }

        public float Max { get { return max == float.MinValue ? 0f : max; } }

        public float AverageOverAll { get { return dataCount == 0 ? 0 : total / (dataCount * 1f); } }

        /// <summary>
        /// Zeros are left out here: 0, 2.5 and 5 give 7.5 / 2 = 3.75, while AverageOverAll gives
        /// 2.5.
        /// </summary>
        public float Average { get { return ((dataCount - zeroCount) <= 0) ? 0 : total / ((dataCount - zeroCount) * 1f); } }

        public float Total { get { return total; } }

        public int TotalCount { get { return dataCount; } }

        public int TotalNonZeroCount { get { return dataCount - zeroCount; } }

        public void Clear()
        {
            // The sentinels make the first AddData replace both min and max.
            min = float.MaxValue;
            max = float.MinValue;
            total = 0;
            dataCount = 0;
            zeroCount = 0;
        }
    }
}
