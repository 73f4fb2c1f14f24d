// Stand-in for Android's main thread (its Looper): one queue of work run on the program's main
// thread, installed as the SynchronizationContext so that every await in the app comes back to it.
// Idle = the queue stayed empty for a quiet period and no HTTP request of the app is in flight.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace GarmeNo.Host
{
    sealed class MainLoop : SynchronizationContext
    {
        public static readonly MainLoop Instance = new MainLoop();
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(200), Timeout = TimeSpan.FromSeconds(30);

        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        Thread thread;
        int httpInFlight;

        // Whatever the app throws on the loop (an async void handler, a posted action).
        public event Action<Exception> Crashed;

        public bool IsMainThread => Thread.CurrentThread == thread;

        public void Attach()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            // The app makes its own HttpClients, so no handler of ours can count its requests:
            // .NET's HTTP handler reports each request's start and end to this listener instead.
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request")
                            Interlocked.Increment(ref httpInFlight);
                        else if (e.Key == "System.Net.Http.Response")
                            Interlocked.Decrement(ref httpInFlight);
                    }), name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }));
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public void Post(Action action) => Post(_ => action(), null);
        public override SynchronizationContext CreateCopy() => this;

        // Runs the queue until the app is idle (and at least `minimum` has passed); after Timeout
        // more it warns and returns false.
        public bool RunUntilIdle() => Run(TimeSpan.Zero);

        public bool Run(TimeSpan minimum)
        {
            var clock = Stopwatch.StartNew();
            var lastBusy = TimeSpan.Zero;
            while (true)
            {
                if (queue.TryTake(out var work, 10))
                {
                    try { work.callback(work.state); }
                    catch (Exception ex) { Crashed?.Invoke(ex); }
                    lastBusy = clock.Elapsed;
                }
                else if (Volatile.Read(ref httpInFlight) > 0)
                    lastBusy = clock.Elapsed;
                else if (clock.Elapsed - lastBusy >= Quiet && clock.Elapsed >= minimum)
                    return true;
                if (clock.Elapsed > minimum + Timeout)
                {
                    Console.WriteLine($"warning: the app is not idle after {Timeout.TotalSeconds:0} s ({httpInFlight} HTTP request(s) in flight)");
                    return false;
                }
            }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
