using UniRx;

namespace Zalriro
{
    public partial class CatController
    {
        /// <summary>
        /// A walking or running cat that has reached its target moves on to the next point,
        /// unless it is leaving or the game is paused. Resting states move on by their timer.
        /// </summary>
        private bool canMoveNext(Unit _)
        {
            return IsMove && IsMoveCompleted && !Leaving && !PauseProvider.isPause();
        }
    }
}
