using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Haplous
{
    /// <summary>
    /// A message sent through the game to its elements.
    /// </summary>
    [DebuggerDisplay("MessageSentEventArgs: Message={Message}")]
    public class MessageSentEventArgs : EventArgs
    {
        [NotNull]
        private readonly IMessage _message;

        public MessageSentEventArgs([NotNull] IMessage message)
        {
            _message = message;
        }

        [NotNull]
        public IMessage Message
        {
            get { return _message; }
        }
    }
}
