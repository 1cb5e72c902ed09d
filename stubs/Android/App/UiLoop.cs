// Stand-in for Android's main looper (Mono.Android): one queue of work and timers run on the host's main thread,
// which is the UI thread and carries this SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.App
{
    /// <summary>The UI loop: posted work and timers, run by Phone.RunUntilIdle on the UI thread.</summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        private static readonly TimeSpan IdleTime = TimeSpan.FromMilliseconds(400);
        private readonly object _lock = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<LoopTimer> _timers = new List<LoopTimer>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();

        public UiLoop()
        {
            Thread = Thread.CurrentThread;
            HttpWatch.Start();
        }

        /// <summary>The UI thread: the one that started the phone, then the one running the loop.</summary>
        public Thread Thread { get; private set; }

        public bool IsUiThread => Thread.CurrentThread == Thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public void Enqueue(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Device.StartTimer: the callback runs on the loop every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_lock)
            {
                _timers.Add(new LoopTimer { Due = _clock.Elapsed + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Runs work until nothing is queued for IdleTime, no timer is due and no HTTP request is open, or until max.</summary>
        public void RunUntilIdle(TimeSpan max)
        {
            Thread = Thread.CurrentThread;
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                var end = _clock.Elapsed + max;
                var lastWork = _clock.Elapsed;
                while (!Phone.HasEnded && _clock.Elapsed < end)
                {
                    Action work = null;
                    lock (_lock)
                    {
                        var now = _clock.Elapsed;
                        if (_queue.Count > 0)
                        {
                            work = _queue.Dequeue();
                        }
                        else
                        {
                            var timer = _timers.Find(t => t.Due <= now);
                            if (timer != null)
                            {
                                _timers.Remove(timer);
                                work = () => RunTimer(timer);
                            }
                        }
                        if (work == null)
                        {
                            // Idle only after IdleTime with nothing to do: the work that follows a reply runs on the pool first.
                            if (HttpWatch.Open > 0 || ThreadPool.PendingWorkItemCount > 0 || PoolThreadsAtWork() > 0)
                            {
                                lastWork = now;
                            }
                            else if (now - lastWork >= IdleTime)
                            {
                                return;
                            }
                            var wait = TimeSpan.FromMilliseconds(50);
                            foreach (var t in _timers)
                            {
                                if (t.Due - now < wait)
                                {
                                    wait = t.Due - now;
                                }
                            }
                            Monitor.Wait(_lock, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                            continue;
                        }
                    }
                    Run(work);
                    lastWork = _clock.Elapsed;
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Pool threads running work now (a reply being read, a token checked) that will post back to the loop.</summary>
        private static int PoolThreadsAtWork()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available;
        }

        /// <summary>Drops all queued work and timers (the process ended).</summary>
        public void Clear()
        {
            lock (_lock)
            {
                _queue.Clear();
                _timers.Clear();
            }
        }

        private void RunTimer(LoopTimer timer)
        {
            if (timer.Callback())
            {
                lock (_lock)
                {
                    timer.Due = _clock.Elapsed + timer.Interval;
                    _timers.Add(timer);
                }
            }
        }

        private static void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                // An exception nobody catches on the main thread stops an Android app.
                Phone.Crash(ex);
            }
        }

        private sealed class LoopTimer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }
    }

    /// <summary>Counts the HTTP requests in flight (from HttpClient's diagnostic events), so the loop is not idle while the app waits for a server.</summary>
    internal static class HttpWatch
    {
        private static int _open;
        private static int _started;

        public static int Open => Volatile.Read(ref _open);

        public static void Start()
        {
            if (Interlocked.Exchange(ref _started, 1) == 0)
            {
                DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name == "HttpHandlerDiagnosticListener")
                    {
                        listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent), name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                    }
                }));
            }
        }

        private static void OnEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref _open);
            }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref _open);
            }
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;

            public Observer(Action<T> onNext) => _onNext = onNext;

            public void OnCompleted() { }

            public void OnError(Exception error) { }

            public void OnNext(T value) => _onNext(value);
        }
    }
}
