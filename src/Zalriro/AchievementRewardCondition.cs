/*
 * A reward condition that is met once a value reaches RequireLevel. That level also serves as the
 * score and, after a fixed prefix, as the message.
 */
using UnityEngine;

namespace Zalriro
{
    public class AchievementRewardCondition : IRewardCondition
    {
        public AchievementRewardCondition()
        {
        }

        public int RequireLevel { get; set; }

        public bool IsLastReward { get; set; }



        public string getMessage()
        {
            return "レベル" + RequireLevel;
        }

        public bool isAchievement(int value)
        {
            // The check is inclusive, so a value of 5 meets a RequireLevel of 5.
            return RequireLevel <= value;
        }

        public int getScore()
        {
            return RequireLevel;
        }


        public bool isLastReward()
        {
            return IsLastReward;
        }
    }
}
