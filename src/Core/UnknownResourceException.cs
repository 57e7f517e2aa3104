/*
 * Sealed HaplousException subtype for an unknown resource, with the usual message and
 * inner-exception constructors.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("UnknownResourceException: Message={Message}")]
	public sealed class UnknownResourceException
		: HaplousException {
		public UnknownResourceException() {}

		public UnknownResourceException([NotNull] string message)
			: base(message) {}

		public UnknownResourceException([NotNull] string message, [NotNull] Exception innerException)
			: base(message, innerException) {}

		/// <summary>
		/// Kept private since only deserialization invokes it; the stored data goes straight to the
		/// base class.
		/// </summary>
		private UnknownResourceException([NotNull] SerializationInfo info, StreamingContext context)
			: base(info, context) {}
	}
}
