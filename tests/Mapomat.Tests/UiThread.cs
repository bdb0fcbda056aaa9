using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Mapomat.Tests
{
    /// <summary>
    /// One thread with its own SynchronizationContext, as WPF's dispatcher gives the program: the
    /// asynchronous web calls started on it post their completions back to it, one at a time.
    /// </summary>
    public sealed class UiThread : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();

        public UiThread()
        {
            new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in _Queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true }.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _Queue.Add(() => d(state));
        }

        public void Run(Action action)
        {
            _Queue.Add(action);
        }

        public void Dispose()
        {
            _Queue.CompleteAdding();
        }
    }
}
