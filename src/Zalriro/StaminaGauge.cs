/*
 * Shows stamina as a row of node images, pink when filled and black when spent, recoloured each
 * time the player's stamina value changes. A one-second ticker runs only while some node is black.
 * It shows the countdown to the next recovery and fills the first black node when the countdown
 * grows, which means a recovery time has passed.
 */
using System;
using System.Linq;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public class StaminaGauge : MyMonoBehaviour
	{
		[SerializeField]
		private Image[] Nodes;

		[SerializeField]
		private Text TermTime;

		static readonly Color32 ImageColor = new Color32(249, 194, 217, 255);

		int OneRecoverTime { get; set; }

		TimeSpan OldTime { get; set; }

		void Start()
		{
			setOneRecoverTime(gv.Instance.OneRecoverTime);
			gameObject.ObserveEveryValueChanged(_ => gv.Instance.My.Stamina)
			          .Subscribe(applyStamina)
			          .AddTo(this);
			// MaxValue keeps the first tick from counting as a recovery.
			OldTime = TimeSpan.MaxValue;

			Alarm.interval(1.0f)
			   .Where(_ => Nodes.Any(x => x.color == Color.black))
			   .Subscribe(_ =>
			              {
				              var time = getOneRecoverTime();
                              TermTime.text = time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
                              
				              // The countdown normally shrinks; a larger value means the target
				              // moved on, e.g. 00:01 then 04:59 with a 5-minute interval.
				              if (OldTime < time)
				              {
					              var node = Nodes.FirstOrDefault(x => x.color == Color.black);
					              node.color = ImageColor;
				              }

				              OldTime = time;
			              })
			   .AddTo(this);

			// Once no node is black, stamina is full: the countdown text is cleared and the ticker
			// rests until stamina is spent, starting again from no previous time.
			gameObject.ObserveEveryValueChanged(_ => Nodes.Count(node => node.color == Color.black))
			          .Where(count => count == 0)
			          .Subscribe(_ =>
			                     {
				                     TermTime.text = string.Empty;
				                     OldTime = TimeSpan.MaxValue;
			                     })
			          .AddTo(this);
		}

		public void setOneRecoverTime(int oneRecoverTime)
		{
			OneRecoverTime = oneRecoverTime;
		}

		public void applyStamina(int stamina)
		{
			// Nodes below the stamina count are filled and the rest black; e.g. stamina 3 of 5
			// fills nodes 0–2.
			for (var i = 0; i < stamina; ++i)
				Nodes[i].color = ImageColor;

			for (var i = stamina; i < Nodes.Length; ++i)
				Nodes[i].color = Color.black;
		}

		public TimeSpan getOneRecoverTime()
		{
			// Steps through times LastRecoverTime + i × OneRecoverTime minutes and returns the gap
			// to the first one still ahead. If all have passed, it returns zero. E.g. last 10:00,
			// interval 5, now 10:07: the result is 3 minutes, to 10:10.
			var now = gv.Instance.Now;
			var target = gv.Instance.Now;
			for (var i = 0; i < Nodes.Length; ++i)
			{
				var termTime = gv.Instance.My.LastRecoverTime.AddMinutes(OneRecoverTime * i);
				if (now < termTime)
				{
					target = termTime;
					break;
				}
			}

			return target - now;
		}
	}

}
