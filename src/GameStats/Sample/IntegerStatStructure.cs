/*
 * Keeps running statistics for integer samples, like FloatStatStructure but with an int total, min
 * and max.
 */
using BridaFen.Puzzle.DataGeneration;

namespace GameStats.Sample
{
    public class IntegerStatStructure
    {
        private int min;
        private int max;
        private int total;
        private int dataCount;
        private int zeroCount;

        public IntegerStatStructure()
        {
        }

        public void AddData(int data)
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

        public int Min { get { return min == int.MaxValue ? 0 : min; } }

        public int Max { get { return max == int.MinValue ? 0 : max; } }

        /// <summary>
        /// Multiplying by 1f makes this a float division, so a total of 7 over 2 samples gives 3.5,
        /// not 3.
        /// </summary>
        public float AverageOverAll { get { return dataCount == 0 ? 0 : total / (dataCount * 1f); } }

        /// <summary>
        /// Zeros are excluded: 0, 4 and 8 give 12 / 2 = 6. With only zeros or no data it returns 0.
        /// </summary>
        public float Average { get { return ((dataCount - zeroCount) <= 0) ? 0 : total / ((dataCount - zeroCount) * 1f); } }

        public int Total { get { return total; } }

        public void Clear()
        {
            // The sentinels make sure the first AddData sets min and max. Until then, Min and Max
            // read 0.
            min = int.MaxValue;
            max = int.MinValue;
            total = 0;
            dataCount = 0;
            zeroCount = 0;
        }
    }
}
