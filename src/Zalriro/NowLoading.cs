/*
 * A shared loading overlay whose visibility is delegated to a RefCountableGameObject. The
 * overlay's own enable and disable events raise and lower the CommonUI click guard, so the guard
 * follows the object's active state.
 */
using UnityEngine;

using UniRx;
using UniRx.Triggers;

using Velrono.Unity;
using Velrono.Unity.Extensions;
using Velrono.Unity.Utils;

namespace Zalriro
{
	[RequireComponent(typeof(RefCountableGameObject))]
    public class NowLoading :  UniqueComponent<NowLoading>
    {
		[SerializeField] RefCountableGameObject RefCount;

		protected override void initialize()
		{
			RefCount.reset();

			this.gameObject.OnEnableAsObservable()
				.Subscribe(_ => UniqueComponent<CommonUI>.Instance.enableClickGuard())
		        .AddTo(this);
			this.gameObject.OnDisableAsObservable()
				.Subscribe(_ => UniqueComponent<CommonUI>.Instance.disableClickGuard())
		        .AddTo(this);
		}

		public void reset() {
			RefCount.reset();
		}

		public void show() {
			RefCount.show();
		}

		public void hide() {
			RefCount.hide();
		}
    }
}
