/*
 * Sealed HaplousException subtype signalling a duplicate entry, with the usual message and
 * inner-exception constructors.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("DuplicateEntryException: Message={Message}")]
	public sealed class DuplicateEntryException
		: HaplousException {
		public DuplicateEntryException () {}

		public DuplicateEntryException ([NotNull]string message)
			: base (message) {}

		public DuplicateEntryException ([NotNull]string message, [NotNull]Exception innerException)
			: base (message, innerException) {}

		/// <summary>
		/// Private because only the serialization runtime calls it when rebuilding a serialized
		/// instance.
		/// </summary>
		private DuplicateEntryException ([NotNull]SerializationInfo info, StreamingContext context)
			: base (info, context) {}
	}
}
