using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Haplous
{
    /// <summary>
    /// The modes of a change of the game's active mode.
    /// </summary>
    [DebuggerDisplay("ModeChangeEventArgs: PreviousMode={PreviousMode}; NewMode={NewMode}")]
    public class ModeChangeEventArgs : EventArgs
    {
        [CanBeNull]
        private readonly Mode _previousMode;

        [NotNull]
        private readonly Mode _newMode;

        public ModeChangeEventArgs([CanBeNull] Mode previousMode, [NotNull] Mode newMode)
        {
            _previousMode = previousMode;
            _newMode = newMode;
        }

        /// <summary>
        /// Null on the first change, when no mode was active before.
        /// </summary>
        [CanBeNull]
        public Mode PreviousMode
        {
            get { return _previousMode; }
        }

        [NotNull]
        public Mode NewMode
        {
            get { return _newMode; }
        }
    }
}
