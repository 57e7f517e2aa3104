namespace Haplous.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading;
    using JetBrains.Annotations;

    /// <summary>
    /// Represents a property that will store a specific object for each mode that uses it. We call each of the objects
    /// managed by a mode-property an "engine". This class allows for the storage of objects of any type in a way that
    /// an object can be specified for each mode that uses it as well as a single instance if a mode is not required.
    /// This class is thread-safe.
    /// </summary>
    /// <typeparam name="T">The type of object to store for each mode.</typeparam>
    [DebuggerDisplay("ModeProperty: Name={Name}")]
    public class ModeProperty<T> : Disposable where T : class, IProperty<T>, new()
    {
        #region Synchronized Fields

        [NotNull]
        private readonly Game _game;

        [NotNull]
        private readonly string _name;

        [NotNull]
        private readonly Dictionary<Mode, T> _dictionary = new Dictionary<Mode, T>();

        [NotNull]
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ModeProperty{T}"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="name">The name.</param>
        internal ModeProperty([NotNull] Game game, [NotNull] string name)
        {
            // The name is checked before the game; when both are invalid, the name is the one
            // reported.
            Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace);
            Validation.ValidateArgument(game, "game");

            _name = name;
            _game = game;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        [NotNull]
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the value of this property that is associated with the currently active mode of the game.
        /// </summary>
        /// <value>The value.</value>
        /// <exception cref="ModeException">Thrown if no mode is currently active.</exception>
        [NotNull]
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public T Value
        {
            get
            {
                // The active mode is read once into a local so the null check and the lookup below
                // use the same mode.
                var activeMode = _game.ActiveMode;

                if (activeMode == null)
                {
                    throw new ModeException(
                        String.Format(
                            CultureInfo.InvariantCulture, 
                            Haplous.Properties.Resources.Error_CannotSetPropertyNoActiveMode, 
                            _game.Name));
                }

                return this[activeMode];
            }
        }

        /// <summary>
        /// Gets the value of this property that is associated with the given mode.
        /// </summary>
        /// <param name="mode">The mode for which the property is required.</param>
        /// <remarks><para>The property is automatically initialized if required.</para></remarks>
        /// <returns>The value of this property for the given mode.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="mode"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        [NotNull]
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers")]
        public T this[[NotNull] Mode mode]
        {
            get
            {
                Validation.ValidateArgument(mode, "mode");

                // An upgradeable read lets concurrent readers find an existing value while only
                // one caller at a time may go on to create one, so two callers asking for the same
                // new mode cannot both add it.
                _lock.EnterUpgradeableReadLock();
                try
                {
                    T value;

                    if (_dictionary.TryGetValue(mode, out value))
                    {
                        return value;
                    }

                    // Creation upgrades to a write lock inside the upgradeable read, so no other
                    // thread can have added this mode since the lookup above and Add cannot meet a
                    // duplicate key.
                    _lock.EnterWriteLock();
                    try
                    {
                        // The value is built with the parameterless constructor required by the
                        // new() constraint; each mode gets its own instance the first time it is
                        // asked for.
                        value = new T();
                        _dictionary.Add(mode, value);
                        return value;
                    }
                    finally
                    {
                        _lock.ExitWriteLock();
                    }
                }
                finally
                {
                    _lock.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Copies the mode properties. The given destination object will be replaced by a copy of the given source object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="destination"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        public void CopyModeProperties([NotNull] Mode source, [NotNull] Mode destination)
        {
            Validation.ValidateArgument(source, "source");
            Validation.ValidateArgument(destination, "destination");

            // The destination is fetched before the source is read; either one is created empty if
            // its mode has no value yet, so copying from an unused mode copies a fresh default.
            this[destination].Copy(this[source]);
        }

        /// <summary>
        /// When overridden in a derived class, disposes the resources held by this instance.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c>, every managed resource should be disposed because the instance is being disposed; if 
        /// <c>false</c>, every managed resource should be left alone and only unmanaged resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The lock is disposed before the dictionary is cleared, so a caller still using
                // the indexer after disposal fails on the lock instead of recreating values.
                _lock.Dispose();
                _dictionary.Clear();
            }

            base.Dispose(disposing);
        }
    }
}
