// Part of the phone stand-in: the one UI thread, with the SynchronizationContext that
// BeginInvokeOnMainThread and the app's awaits come back to.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Mellavio.Phone
{
    /// <summary>
    /// Runs posted work one item at a time on its own thread. It counts queued work and running
    /// async-void operations, so that the screen is printed only once the app has settled.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread thread;
        private int queued;
        private int operations;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsOnThread => Thread.CurrentThread == thread;

        /// <summary>No work queued and no async-void operation running.</summary>
        public bool IsIdle => Volatile.Read(ref queued) == 0 && Volatile.Read(ref operations) == 0;

        /// <summary>No work queued; async-void operations may still wait (on an alert, say).</summary>
        public bool IsQueueEmpty => Volatile.Read(ref queued) == 0;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref queued);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsOnThread)
            {
                d(state);
                return;
            }
            Run(() => d(state));
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public void Run(Action action)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
                finally { done.Set(); }
            }, null);
            done.Wait();
            if (error != null)
            {
                throw new AggregateException(error);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    // An exception that leaves an async void method lands here, as it would on
                    // the phone's UI thread; the stand-in reports it and goes on.
                    Console.Error.WriteLine("[ui thread] unhandled: " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref queued);
                }
            }
        }
    }
}
