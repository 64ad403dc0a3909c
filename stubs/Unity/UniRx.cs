// Stand-in for the UniRx plug-in: the three calls the scripts make, handed on to System.Reactive
// and to the frame loop of the Unity stand-in (its main-thread queue and its coroutines).
using System;
using System.Collections;
using System.Reactive.Linq;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Runs the action on the thread pool.</summary>
        public static IObservable<System.Reactive.Unit> Start(Action action) => Rx.Start(action);

        /// <summary>Delivers through the main thread's queue, which the next frame empties.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => source.ObserveOn(new MainThreadContext());

        /// <summary>Runs the enumerator as a coroutine of the frame loop; disposing cancels its token.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) =>
            Rx.Create<T>(observer =>
            {
                var cancel = new CancellationTokenSource();
                Scene.StartCoroutine(coroutine(observer, cancel.Token));
                return cancel.Cancel;
            });

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Scene.Post(() => d(state));
        }
    }
}
