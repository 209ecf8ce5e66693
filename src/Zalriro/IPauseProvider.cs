namespace Zalriro
{
	/// <summary>
	/// Tells a cat whether its scene is paused.
	/// </summary>
	public interface IPauseProvider
	{
		bool isPause();
	}
}
