/*
 * Sealed HaplousException subtype for an uninitialized state, with the usual message and
 * inner-exception constructors.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core {
	[Serializable, DebuggerDisplay ("UninitializedException: Message={Message}")]
	public sealed class UninitializedException
		: HaplousException {
		public UninitializedException () {}
		public UninitializedException ([NotNull]string message) : base (message) {}
		public UninitializedException ([NotNull]string message, [NotNull]Exception innerException) : base (message, innerException) {}
		/// <summary>
		/// Only the serialization runtime calls this private constructor, handing the stored data
		/// to the base class.
		/// </summary>
		private UninitializedException ([NotNull]SerializationInfo info, StreamingContext context) : base (info, context) {}
	}
}
