namespace Zalriro
{
	/// <summary>
	/// The condition under which an event reward is given.
	/// </summary>
	public interface IRewardCondition
	{
		string getMessage();

		bool isAchievement(int value);

		int getScore();

		bool isLastReward();
	}
}
