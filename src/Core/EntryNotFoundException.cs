/*
 * Sealed HaplousException subtype signalling that an entry was not found, with the usual message
 * and inner-exception constructors.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("EntryNotFoundException: Message={Message}")]
	public sealed class EntryNotFoundException
		: HaplousException {
		public EntryNotFoundException () {}

		public EntryNotFoundException ([NotNull]string message)
			: base (message) {}

		public EntryNotFoundException ([NotNull]string message, [NotNull]Exception innerException)
			: base (message, innerException) {}

		/// <summary>
		/// Used only by the serialization runtime to restore a serialized instance, so it stays
		/// private.
		/// </summary>
		private EntryNotFoundException ([NotNull]SerializationInfo info, StreamingContext context)
			: base (info, context) {}
	}
}
