namespace Zalriro
{
	public partial class GameResult
	{
		/// <summary>
		/// Turns the result's menu buttons (back to the main menu, retry) on or off together.
		/// </summary>
		private void changeStateMenuButton(bool isEnable)
		{
			Back.interactable = isEnable;
			Retry.interactable = isEnable;
		}
	}
}
