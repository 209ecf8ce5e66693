/*
 * Keeps an integer and has the subclass redraw it through updateValue when Value is set. A watch
 * started in Awake also redraws it whenever the stored value differs from the last frame's,
 * including edits made in the Inspector.
 */
using Velrono.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public abstract class SpriteNumberBase : MyMonoBehaviour
	{
		[SerializeField]
		private int value;
		public int Value
		{
			get { return value; }
			set
			{
				this.value = value;
				updateValue(value);
			}
		}

		[SerializeField]
		private UnityEngine.UI.Image[] digit;

        [SerializeField]
		private Sprite[] numbers = new Sprite[10];

	    protected Sprite[] Numbers { get { return numbers; } }

        protected Image[] Digit { get { return digit; } }

		protected abstract void updateValue(int value);

		void Awake()
		{
			gameObject.ObserveEveryValueChanged(_ => Value)
			          .Subscribe(_ =>
			                     {
				                     // With no digit images assigned, the watch does nothing.
				                     if (Digit.Length == 0)
					                     return;
				                     updateValue(value);
			                     })
			          .AddTo(this);
		}
	}
}
