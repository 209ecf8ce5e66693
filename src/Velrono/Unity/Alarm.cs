/*
 * Turns float seconds or frame counts into UniRx observables, so callers can subscribe for
 * one-shot delays, repeating ticks or waits of a given number of frames.
 */
using UnityEngine;
using System;

namespace Velrono.Unity {
    using UniRx;

    public class Alarm {
        static public IObservable<long> timer(float second) {
            return Observable.Timer(TimeSpan.FromSeconds(second));
        }

        static public IObservable<long> timer(float start, float second) {
            // Emits 0 after start seconds, then 1, 2 and so on every second seconds until
            // unsubscribed.
            return Observable.Timer(TimeSpan.FromSeconds(start), TimeSpan.FromSeconds(second));
        }

        static public IObservable<long> interval(float second) {
            return Observable.Interval(TimeSpan.FromSeconds(second));
        }

        static public IObservable<Unit> delay(int frames) {
            return Observable.Return(Unit.Default).DelayFrame(frames);
        }

        static public IObservable<Unit> nextFrame() {
            return Observable.NextFrame();
        }
    }
}
