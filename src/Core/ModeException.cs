/*
 * Sealed exception for mode errors; unlike the neighbouring exceptions it derives from
 * System.Exception directly rather than HaplousException, so a handler catching HaplousException
 * does not catch it.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("ModeException: Message={Message}")]
	public sealed class ModeException
		: Exception {
		public ModeException () {}

		public ModeException ([NotNull]string message)
			: base (message) {}

		public ModeException ([NotNull]string message, [NotNull]Exception innerException)
			: base (message, innerException) {}

		private ModeException ([NotNull]SerializationInfo info, StreamingContext context)
			: base (info, context) {}
	}
}
