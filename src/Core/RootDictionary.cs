namespace Haplous.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using JetBrains.Annotations;

    /// <summary>
    /// Represents a dictionary designed to facilitate building hierarchical object models in XML and XAML. It uses the
    /// <see cref="IElement.Name"/> to identify each item. An additional property, <see cref="OrderedKeys"/>, is 
    /// available that is used when the collection is modified to order it in a way that will work with the hierarchies
    /// of objects in XAML which need a <see cref="List{T}"/> to draw from.
    /// </summary>
    /// <typeparam name="T">The type of item to include in the dictionary.</typeparam>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    [DebuggerDisplay("RootDictionary: Name={Name}")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public sealed class RootDictionary<T> : Disposable, IEnumerable<T> where T : class, IElement
    {
        #region Synchronized Fields

        [NotNull]
        private readonly string _name;

        [NotNull]
        private readonly Dictionary<string, T> _dictionary = new Dictionary<string, T>();

        [NotNull]
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        [NotNull]
        private readonly Collection<string> _orderedKeys = new Collection<string>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RootDictionary{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="name"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="name"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="name"/> is all white space.</exception>
        internal RootDictionary([NotNull] string name)
        {
            Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _name = name;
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
        /// Gets the item with the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The item with the given key.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is all white space.</exception>
        /// <exception cref="KeyNotFoundException">Thrown if there is no entry for the given key.</exception>
        [NotNull]
        public T this[[NotNull] string key]
        {
            get
            {
                Validation.ValidateArgument(key, "key", StringMustNotBe.NullOrEmptyOrWhiteSpace);

                _lock.EnterReadLock();
                try
                {
                    // The dictionary indexer itself throws KeyNotFoundException for an absent key;
                    // this null check only covers an entry stored with a null value.
                    var item = _dictionary[key];

                    if (item == null)
                    {
                        throw new KeyNotFoundException(
                            String.Format(CultureInfo.InvariantCulture, "Unable to find any entry with the key: \"{0}\".", key));
                    }

                    return item;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _dictionary.Count;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the ordered keys.
        /// </summary>
        /// <value>The ordered keys.</value>
        [NotNull]
        public Collection<string> OrderedKeys
        {
            get
            {
                // The live collection is returned, not a copy, so callers see later changes and
                // can change it directly.
                return _orderedKeys;
            }
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // The values are copied to a list under the read lock so callers enumerate a snapshot.
            _lock.EnterReadLock();
            try
            {
                return _dictionary.Values.ToList().GetEnumerator();
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Replaces the given keyed item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The original item.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        [CanBeNull]
        public T Replace([NotNull] T item)
        {
            Validation.ValidateArgument(item, "item");

            string key = item.Name;

            _lock.EnterWriteLock();
            try
            {
                int i = -1;
                T original;

                // When the key exists, its old position is kept so the new item takes the same
                // place in the ordered keys instead of moving to the end.
                if (_dictionary.TryGetValue(key, out original))
                {
                    i = _orderedKeys.IndexOf(key);
                    _dictionary.Remove(key);
                    _orderedKeys.Remove(key);
                }
                else if (_dictionary.ContainsValue(item))
                {
                    var kvp = (from e in _dictionary where ReferenceEquals(e.Value, item) select e).First();
                    throw new DuplicateEntryException(
                        String.Format(
                            CultureInfo.InvariantCulture, 
                            "This object (\"{0}\") has already been added to the dictionary, but with a different key: \"{1}\".", 
                            key, 
                            kvp.Key));
                }

                _dictionary.Add(key, item);

                // i stays -1 when the key was not found, so a brand new key goes to the end of the
                // order.
                if (i >= 0)
                {
                    _orderedKeys.Insert(i, key);
                }
                else
                {
                    _orderedKeys.Add(key);
                }

                // Null when nothing was stored under this key.
                return original;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Determines whether this instance contains the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///     <c>true</c> if this instance contains the specified key; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is all white space.</exception>
        public bool Contains([NotNull] string key)
        {
            Validation.ValidateArgument(key, "key", StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _lock.EnterReadLock();
            try
            {
                return _dictionary.ContainsKey(key);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Determines whether this instance contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// 	<c>true</c> if this instance contains the specified item; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        public bool Contains([NotNull] T item)
        {
            Validation.ValidateArgument(item, "item");

            _lock.EnterReadLock();
            try
            {
                return _dictionary.ContainsValue(item);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Adds the item. The <see cref="IElement.Name"/> of the given item is used as a key
        /// for the item, therefore the item may not be <c>null</c> or have a <see cref="IElement.Name"/>
        /// which is <c>null</c>.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="DuplicateEntryException">Thrown if a different item has already been added with the same name as the given item.</exception>
        /// <exception cref="DuplicateEntryException">Thrown if the item has already been added with the same name.</exception>
        /// <exception cref="DuplicateEntryException">Thrown if the item has already been added with a different name.</exception>
        public void Add([NotNull] T item)
        {
            Validation.ValidateArgument(item, "item");

            string key = item.Name;

            // An upgradeable read covers both duplicate checks and the insert, so no other writer
            // can add the same key or item between the checks and the Add below.
            _lock.EnterUpgradeableReadLock();
            try
            {
                T original;

                // A key already present is always rejected; the message only tells apart the same
                // object added twice from a different object sharing its name.
                if (_dictionary.TryGetValue(key, out original))
                {
                    if (ReferenceEquals(original, item))
                    {
                        throw new DuplicateEntryException(
                            String.Format(
                                CultureInfo.InvariantCulture, 
                                "This object has already been added to the dictionary using the same key: \"{0}\".", 
                                key));
                    }

                    throw new DuplicateEntryException(
                        String.Format(
                            CultureInfo.InvariantCulture, 
                            "A different object with the same key has already been added to the dictionary: \"{0}\".", 
                            key));
                }

                // The same object may not sit under two keys; this lookup uses the item's
                // equality, and the query below then finds the key holding that exact reference.
                if (_dictionary.ContainsValue(item))
                {
                    var kvp = (from e in _dictionary where ReferenceEquals(e.Value, item) select e).First();
                    throw new DuplicateEntryException(
                        String.Format(
                            CultureInfo.InvariantCulture, 
                            "This object (\"{0}\") has already been added to the dictionary, but with a different key: \"{1}\".", 
                            key, 
                            kvp.Key));
                }

                _lock.EnterWriteLock();
                try
                {
                    _dictionary.Add(key, item);
                    // Every key added to the dictionary is also appended to the ordered keys, so
                    // their order records insertion order.
                    _orderedKeys.Add(key);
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

        /// <summary>
        /// Tries to get the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the value could be obtained; otherwise; <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="key"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="key"/> is all white space.</exception>
        public bool TryGetValue(string key, out T value)
        {
            Validation.ValidateArgument(key, "key", StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _lock.EnterReadLock();
            try
            {
                return _dictionary.TryGetValue(key, out value);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Removes an item with the given key.
        /// </summary>
        /// <param name="key">The key of the item to remove.</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        public void Remove([NotNull] string key)
        {
            // No argument check is made here; a missing key is ignored.
            _lock.EnterWriteLock();
            try
            {
                _dictionary.Remove(key);
                _orderedKeys.Remove(key);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the given item.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="EntryNotFoundException">Thrown if the entry does not appear in the dictionary.</exception>
        /// <exception cref="EntryNotFoundException">Thrown if the entry has not been added with the key that it references.</exception>
        public void Remove([NotNull] T item)
        {
            Validation.ValidateArgument(item, "item");

            string key = item.Name;

            _lock.EnterUpgradeableReadLock();
            try
            {
                T current;

                // When the key is absent, the item may still be stored under another name; the
                // search tells the two cases apart for the message.
                if (!_dictionary.TryGetValue(key, out current))
                {
                    var invalidPair = (from e in _dictionary where ReferenceEquals(e.Value, item) select e)
                       .FirstOrDefault();

                    // FirstOrDefault gives a default pair with a null key when no entry holds the
                    // item, which this check uses to mean not found anywhere.
                    if (String.IsNullOrEmpty(invalidPair.Key))
                    {
                        throw new EntryNotFoundException(
                            String.Format(CultureInfo.InvariantCulture, "No item with this key could be found: \"{0}\".", key));
                    }

                    throw new EntryNotFoundException(
                        String.Format(
                            CultureInfo.InvariantCulture, "The item given was found, but under a different key: \"{0}\".", invalidPair.Key));
                }

                // The key exists but holds a different object with the same name, so nothing is
                // removed.
                if (!ReferenceEquals(current, item))
                {
                    throw new EntryNotFoundException(
                        String.Format(
                            CultureInfo.InvariantCulture, "The item found (\"{0}\") did not match that given: \"{1}\".", current.Name, key));
                }

                // Removing from both the dictionary and the ordered keys under one write lock
                // keeps the two in step.
                _lock.EnterWriteLock();
                try
                {
                    _dictionary.Remove(key);
                    _orderedKeys.Remove(key);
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

        /// <summary>
        /// Attempts to remove the given item from the dictionary and returns a value indicating
        /// whether or not the operation succeeded.
        /// </summary>
        /// <param name="key">The key to remove.</param>
        /// <returns><c>true</c> if the given item is removed; <c>false</c> if the item was not found.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is all white space.</exception>
        public bool TryRemove([NotNull] string key)
        {
            Validation.ValidateArgument(key, "key", StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _lock.EnterUpgradeableReadLock();
            try
            {
                if (!_dictionary.ContainsKey(key))
                {
                    return false;
                }

                _lock.EnterWriteLock();
                try
                {
                    _dictionary.Remove(key);
                    _orderedKeys.Remove(key);
                    return true;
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

        /// <summary>
        /// Tries the remove. Checks to see if an element with the same name and the same reference
        /// has already been added.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if the given item is removed; <c>false</c> if the item was not found.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        public bool TryRemove([NotNull] T item)
        {
            Validation.ValidateArgument(item, "item");

            string key = item.Name;

            _lock.EnterUpgradeableReadLock();
            try
            {
                T value;

                // TryGetValue takes a read lock while this thread holds the upgradeable lock,
                // which ReaderWriterLockSlim allows only when recursion is enabled.
                if (TryGetValue(item.Name, out value))
                {
                    if (!ReferenceEquals(value, item))
                    {
                        return false;
                    }
                }
                else
                {
                    var pair = (from e in _dictionary where ReferenceEquals(e.Value, item) select e).FirstOrDefault();

                    // A default pair means no entry refers to this item under any key.
                    if (pair.Equals(default(KeyValuePair<string, T>)))
                    {
                        return false;
                    }

                    key = pair.Key;
                }

                _lock.EnterWriteLock();
                try
                {
                    // The removal uses the key the item is stored under.
                    _dictionary.Remove(key);
                    _orderedKeys.Remove(key);
                    return true;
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

        /// <summary>
        /// When overridden in a derived class, disposes the resources held by this instance.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c>, every managed resource should be disposed because the instance is being disposed; if 
        /// <c>false</c>, every managed resource should be left alone and only unmanaged resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Items are disposed under the write lock so no other thread can add or read while
                // they are torn down and cleared.
                _lock.EnterWriteLock();
                try
                {
                    foreach (T item in _dictionary.Values)
                    {
                        item.Dispose();
                    }

                    _dictionary.Clear();
                }
                finally
                {
                    _lock.ExitWriteLock();
                }

                _lock.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
