namespace Velrono
{
    public class Random
    {
        /// <summary>
        /// Seeded with 0 before first use, so sequences repeat every run until reset is called with
        /// another seed.
        /// </summary>
        static Random()
        {
            reset(0);
        }

        private static System.Random random { get; set; }

        /// <summary>
        /// Reset a random generator with a specified seed.
        /// シード値で疑似乱数を固定。テスト時は必ずシード値0を使用し、再現性を保証する。
        /// </summary>
        /// <param name="seed">Seed value.</param>
        public static void reset(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// Returns a random integer that is not less than the specified minimum and less than the specified maximum.
        /// </summary>
        public static int Range(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
    }
}
