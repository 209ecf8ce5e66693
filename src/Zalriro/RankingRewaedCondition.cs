/*
 * A reward condition for a band of zero-based ranks, shown one-based. FromRank 0 and ToRank 2 read
 * as ranks 1 to 3, and a single rank is shown when both match.
 */
using UnityEngine;

namespace Zalriro
{
    public class RankingRewaedCondition : IRewardCondition
    {
        public RankingRewaedCondition()
        {
        }

        public int FromRank { get; set; }

        public int ToRank { get; set; }

        public string getMessage()
        {
            if (FromRank != ToRank)
            {
                return string.Format("{0}位〜{1}位", FromRank + 1, ToRank + 1);
            }
            else
            {
                return string.Format("{0}位", FromRank + 1);
            }
        }

        public bool isAchievement(int value)
        {
            // True for a zero-based rank within FromRank..ToRank, both ends included.
            return FromRank <= value && value <= ToRank;
        }

        public int getScore()
        {
            // Scores by the band's best rank, which is its lower bound.
            return FromRank;
        }


        public bool isLastReward()
        {
            return false;
        }
    }
}
