/*
 * Looks up race points for a 1-based finishing position in a fixed ten-entry table, so positions 1
 * to 10 score and any other position scores zero.
 */
using MicroF1.GameData;

namespace MicroF1.Race
{
    public static class Scoring
    {
        private static int[] s_racePositionScores =
            {
                25, 18, 15, 12, 10, 8, 6, 4, 2, 1
            };

        public static int GetScoreForRacePosition(int position)
        {
            // Shifts to a 0-based index: position 1 reads index 0 for 25 points, while position 11
            // reads index 10 and gets 0.
            return GetScoreForRacePosition0Based(position - 1);
        }

        private static int GetScoreForRacePosition0Based(int position)
        {
            if (position < 0 || position >= s_racePositionScores.Length)
            {
                return 0;
            }
            return s_racePositionScores[position];
        }
    }
}
