// Part of the stand-in for Xamarin.Forms' Android platform: the UI thread. Everything the app posts
// to the main thread (BeginInvokeOnMainThread, await continuations, timers) runs here, one at a time.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Counts the web requests under way, as HttpClient reports them: from the start of a request
    /// until its answer has been read in full.
    /// </summary>
    sealed class Requests : EventListener
    {
        static int waiting;
        static readonly Requests listener;

        static Requests()
        {
            listener = new Requests();
        }

        public static int Waiting => Volatile.Read(ref waiting);

        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            if (eventSource.Name == "System.Net.Http")
                EnableEvents(eventSource, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref waiting);
            else if (e.EventName == "RequestStop")
                Interlocked.Decrement(ref waiting);
        }
    }

    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        /// <summary>The loop of the app on screen now.</summary>
        public static new MainLoop Current { get; set; }

        public MainLoop()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            _ = Requests.Waiting;
        }

        /// <summary>Run after every item, so the screen can follow what the item changed.</summary>
        public Action AfterEach { get; set; }

        /// <summary>Errors that escaped the code run on this loop, as an app crash would report them.</summary>
        public Action<Exception> OnError { get; set; }

        public bool IsInvokeRequired => Thread.CurrentThread != thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (!IsInvokeRequired)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public void BeginInvoke(Action action) => queue.Add(action);

        int operations;

        // Work that a WebClient starts on this loop (an upload or download) until it has posted its
        // completion; other async void methods report here too, and are not counted.
        public override void OperationStarted()
        {
            if (FromWebClient())
                Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            if (FromWebClient())
                Interlocked.Decrement(ref operations);
        }

        /// <summary>Whether the first caller past the framework's async plumbing is WebClient's code.</summary>
        static bool FromWebClient()
        {
            foreach (var frame in new StackTrace(2).GetFrames())
            {
                var type = frame.GetMethod()?.DeclaringType;
                var space = type?.Namespace ?? "";
                if (space == "System.ComponentModel" || space.StartsWith("System.Runtime") || space.StartsWith("System.Threading"))
                    continue;
                return type == typeof(System.Net.WebClient) || type?.DeclaringType == typeof(System.Net.WebClient);
            }
            return false;
        }

        /// <summary>
        /// Runs what is posted until nothing more has come for idleMs and no web request, nor
        /// WebClient's work, is waiting for its answer.
        /// </summary>
        public void Settle(int idleMs = 500)
        {
            var total = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < 30000)
            {
                if (queue.TryTake(out var action, idleMs))
                    Run(action);
                else if (Requests.Waiting == 0 && Volatile.Read(ref operations) == 0)
                    return;
            }
        }

        /// <summary>Runs what is posted for the given time, as the user waits.</summary>
        public void RunFor(TimeSpan time)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed < time)
            {
                var left = time - clock.Elapsed;
                if (queue.TryTake(out var action, left > TimeSpan.Zero ? left : TimeSpan.Zero))
                    Run(action);
            }
            Settle();
        }

        public void Run(Action action)
        {
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
            AfterEach?.Invoke();
        }
    }
}
