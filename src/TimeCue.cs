/*
 * A Cue that ticks on a System.Threading.Timer at a fixed interval. The constructor creates the
 * timer disarmed, OnStart arms it and OnStop disarms it, so ticks happen only between those calls.
 * Each timer callback runs OnTick on a thread-pool thread and hands any exception to ErrorManager.
 * Dispose stops the timer before releasing it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Haplous.Core;
using JetBrains.Annotations;
using Haplous.Properties;

namespace Haplous
{
    [DebuggerDisplay("Cue: Name={Name}; Interval: {_interval}")]
    public sealed class TimeCue : Cue
    {
        /// <summary>
        /// Used as both the first delay and the repeat period of the timer.
        /// </summary>
        private readonly TimeSpan _interval;
        [NotNull]
        private readonly Timer _timer;

        public TimeCue([NotNull] Game game, [NotNull] string name, TimeSpan interval) : base(game, name)
        {
            // A zero interval is rejected because, passed as a period to Timer.Change, it would
            // fire once and never repeat.
            if (interval == TimeSpan.Zero || interval == TimeSpan.MinValue)
                throw new ArgumentOutOfRangeException("interval", interval, Resources.Error_IntervalMustBeNonZero);

            _interval = interval;
            // Timeout.Infinite for both due time and period creates the timer without scheduling
            // any callback.
            _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Exceptions are caught here because an exception escaping a thread-pool timer callback
        /// would end the process. Callbacks can run at the same time as one another if OnTick takes
        /// longer than the interval.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OnTimer([CanBeNull] object state)
        {
            try
            {
                OnTick();
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        protected override void OnStart()
        {
            // With equal due time and period, the first tick comes one interval after start and
            // then every interval; for example, 500 ms gives ticks at 0.5 s, 1 s, 1.5 s and so on.
            _timer.Change(_interval, _interval);
        }

        protected override void OnStop()
        {
            // The timer is disarmed rather than disposed, so a later OnStart can arm it again.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disarming first stops new callbacks from being scheduled before the timer is
                // released.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
