namespace Haplous
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Core;
    using JetBrains.Annotations;

    /// <summary>
    /// Serves as a base class for all directors which utilize a <see cref="Cue"/> object in some way.
    /// </summary>
    [DebuggerDisplay("SynchronizedDirector: Name={Name}")]
    public abstract class SynchronizedDirector : Director
    {
        [NotNull]
        private readonly Cue _cue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedDirector"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="name">The name.</param>
        /// <param name="actor">The actor.</param>
        /// <param name="cue">The cue.</param>
        /// <exception cref="ArgumentNullException"><paramref name="game"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is all white space.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="actor"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="cue"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        protected SynchronizedDirector([NotNull] Game game, [NotNull] string name, [NotNull] Actor actor, [NotNull] Cue cue)
            : base(game, name, actor)
        {
            Validation.ValidateArgument(cue, "cue");

            _cue = cue;

            // The handler is attached in the constructor and is not detached in this class, so the
            // cue keeps a reference to this director.
            cue.Tick += Tick;
        }

        /// <summary>
        /// Gets the cue.
        /// </summary>
        /// <value>The cue.</value>
        [NotNull]
        public Cue Cue
        {
            get
            {
                return _cue;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Tick([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            // Every exception from a tick is caught and passed to the error manager so a failing
            // director cannot break the cue raising the event.
            try
            {
                // Ticks that arrive while the director is inactive are ignored without calling
                // OnTick.
                if (!IsActive)
                {
                    return;
                }

                OnTick();
            }
            catch (Exception exception)
            {
                ErrorManager.OnUnhandledException(exception);
            }
        }

        /// <summary>
        /// Called on each cue tick only while the director is active; exceptions thrown here go to
        /// the error manager.
        /// </summary>
        protected abstract void OnTick();
    }
}
