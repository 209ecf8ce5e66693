namespace Zalriro
{
	/// <summary>
	/// How far the climax has come (0 to 1); cats pick their actions by it.
	/// </summary>
	public interface IClimaxRateProvider
	{
		float getClimaxRate();
	}
}
