/*
 * Plays SpriteStudio animations for a cat, stepping through the states in StateList either in
 * order or at random. Start makes the first listed state the next one and then polls every frame
 * until the SpriteStudio root child is found, at which point it plays that state. Each state
 * change plays the animation named after the state's position and draws a random wait time for
 * that state.
 */
using Velrono.Unity;
using Library_SpriteStudio.Utility;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public class CatAnimationController : MyMonoBehaviour
	{
		private float WaitTime { get; set; }

		public enum State
		{
			None = 0,
			Walk = 1,
			Run,
			Sleep,
			Upward,
			Grooming,
			Stretch,
			Yawn,
		}

		[SerializeField]
		private string typeId;
		public string TypeId
		{
			get
			{
				return this.typeId;
			}
			set
			{
				this.typeId = value;
			}
		}
		[SerializeField]
		public State[] StateList;

		private Script_SpriteStudio_Root SSRoot { get; set; }
		private State CurrentState { get; set; }
		private State NextState { get; set; }

		public void changeNextStateAtRandom()
		{
			this.NextState = this.StateList[UnityEngine.Random.Range(0, this.StateList.Length)];
			this.changeState(this.NextState);
		}

		public void changeNextState()
		{
			var index = Array.IndexOf(StateList, this.NextState);
			// This wraps around: with four states and the last one current, index 3 becomes 4 % 4
			// = 0. After resetState, None is not in the list, so IndexOf gives -1 and the first
			// state is chosen.
			this.NextState = this.StateList[++index % this.StateList.Length];
			this.changeState(this.NextState);
		}

		public void resetState()
		{
			this.NextState = State.None;
		}

		private void changeState(State state)
		{
			// The animation name is one-based: position 0 maps to Anm_01 and position 2 maps to
			// Anm_03.
			var animIndex = Array.IndexOf(StateList, state) + 1;
			SSRoot.AnimationPlay(SSRoot.IndexGetAnimation(string.Format("Anm_{0:D2}", animIndex)));

			switch (state)
			{
				case State.Walk:
					this.WaitTime = 0;
					break;
				case State.Run:
					this.WaitTime = 0;
					break;
				case State.Sleep:
					this.WaitTime = UnityEngine.Random.Range(6f, 16f);
					break;
				case State.Upward:
					this.WaitTime = UnityEngine.Random.Range(4f, 6f);
					break;
				case State.Grooming:
					this.WaitTime = UnityEngine.Random.Range(2f, 8f);
					break;
				case State.Stretch:
					this.WaitTime = UnityEngine.Random.Range(3f, 8f);
					break;
				case State.Yawn:
					this.WaitTime = UnityEngine.Random.Range(3f, 6f);
					break;
				default:
					break;
			}

			this.CurrentState = state;
		}

		private void Start()
		{
			Observable.TakeWhile(Observable.EveryUpdate(), _ => this.SSRoot == null).Subscribe(_ =>
			{
				SSRoot = Parts.RootGetChild(gameObject);
				if (SSRoot != null)
				{
					this.changeState(this.NextState);
				}
			}).AddTo(this);

			NextState = StateList[0];
		}
	}
}
