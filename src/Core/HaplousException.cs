/*
 * Defines the library's own exception type, carrying a message and optionally an inner exception
 * like any Exception.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Haplous.Core
{
    [Serializable]
    [DebuggerDisplay( "HaplousException: Message={Message}" )]
    public class HaplousException : Exception
    {
        public HaplousException()
        {
        }

        public HaplousException( string message )
            : base( message )
        {
        }

        public HaplousException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// Lets the runtime rebuild a serialized instance, as the Serializable attribute calls for;
        /// the class adds no fields, so the base constructor restores everything.
        /// </summary>
        protected HaplousException( [NotNull] SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
