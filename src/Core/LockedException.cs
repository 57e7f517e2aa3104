/*
 * Sealed HaplousException subtype for a locked condition, offering the usual message and
 * inner-exception constructors.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("LockedException: Message={Message}")]
	public sealed class LockedException
		: HaplousException {
		public LockedException () {}

		public LockedException ([NotNull]string message)
			: base (message) {}

		public LockedException ([NotNull]string message, [NotNull]Exception innerException)
			: base (message, innerException) {}

		/// <summary>
		/// Private constructor reached only through deserialization, handing the stored data to the
		/// base class.
		/// </summary>
		private LockedException ([NotNull]SerializationInfo info, StreamingContext context)
			: base (info, context) {}
	}
}
