using System.Linq;
using JetBrains.Annotations;

namespace Haplous
{
    /// <summary>
    /// A Manual Cue is a Cue that does not start listening or ticking,
    /// they need to be manually started and have things like Ticks Send to them.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ManualCue: Name={Name}")]
    public class ManualCue : Cue
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game">Mandatory.  The Game object that this Cue will be bound to.</param>
        /// <param name="name">Mandatory.  Must be unique for this Game object (only checked in Debug builds).</param>
        public ManualCue([NotNull] Game game, [NotNull] string name)
            : base(game, name)
        {
        }

        /// <summary>
        /// Overrides can use this method to take action when the cue is started, 
        /// such as connecting to events.
        /// </summary>
        protected override void OnStart()
        {
        }

        /// <summary>
        /// Overrides can use this method to take action when the cue is stopped,
        /// such as disconnecting from events.
        /// </summary>
        protected override void OnStop()
        {
        }

        /// <summary>
        /// Send a tick event to this cue.
        /// </summary>
        public void SendTick()
        {
            // Ticks sent while the cue is disabled are discarded here, not held for later, and the
            // caller gets no sign that nothing ran.
            if (IsEnabled)
            {
                // This cue has no timer of its own, so OnTick runs directly on whatever thread
                // calls SendTick.
                OnTick();
            }
        }
    }
}
