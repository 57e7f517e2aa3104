/*
 * The abstract base for game elements. The constructor subscribes private handlers to the game's
 * message, start, stop and mode-change events. Each handler forwards to a protected virtual hook,
 * so subclasses override the On... methods instead of subscribing themselves. The mode-change
 * handlers catch every exception and pass it to ErrorManager, while the lifecycle handlers let
 * exceptions propagate. Logging helpers prefix each trace line with the time, the runtime type
 * name and the element's Name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	[DebuggerDisplay("ElementBase: Name={Name}")]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public abstract class ElementBase : DisposableNotifyObject, IElement
	{
		[NotNull]
		private readonly Game _game;

		protected ElementBase([NotNull] Game game)
		{
			Validation.ValidateArgument(game, "game");
			_game = game;

			// Subscription happens during base construction, before any derived constructor body
			// runs.
			_game.MessageSent += MessageReceived;
			_game.Starting += GameStarting;
			_game.Stopping += GameStopping;
			_game.Started += GameStarted;
			_game.Stopped += GameStopped;

			game.ModeChanging += ModeChanging;
			game.ModeChanged += ModeChanged;
		}

		/// <summary>
		/// The base copies nothing. Overrides call base first and then copy their own mode
		/// properties, skipping names listed in excludedProperties. A null list copies all of them.
		/// </summary>
		public virtual void CopyModeProperties(Mode source, Mode destination, IEnumerable<string> excludedProperties)
		{
		}

		[StringFormatMethod("format")]
		protected void LogToDebug([NotNull] string format, [CanBeNull] params object[] arguments)
		{
			// Output goes only to an attached debugger that is logging. A null arguments array
			// logs nothing, and the text is formatted with the invariant culture.
			if (Debugger.IsAttached && Debugger.IsLogging())
			{
				if (arguments == null)
				{
					return;
				}

				Debugger.Log(0, null, string.Format(CultureInfo.InvariantCulture, format, arguments));
			}
		}

		[StringFormatMethod("format")]
		protected void LogToTrace(TraceLevel level, [NotNull] string format, [CanBeNull] params object[] arguments)
		{
			// With null arguments the format string is used verbatim as the message. For example,
			// "{0} hit" with argument 3 gives "3 hit".
			var message = arguments == null ? format : string.Format(CultureInfo.InvariantCulture, format, arguments);

			switch (level)
			{
				case TraceLevel.Error:
					Trace.TraceError(
						"{0:HH:mm:ss.fff} : {1} : {2} - {3}", DateTime.Now, GetType().Name, Name, message);
					break;
				case TraceLevel.Warning:
					Trace.TraceWarning(
						"{0:HH:mm:ss.fff} : {1} : {2} - {3}", DateTime.Now, GetType().Name, Name, message);
					break;
				case TraceLevel.Info:
					Trace.TraceInformation(
						"{0:HH:mm:ss.fff} : {1} : {2} - {3}", DateTime.Now, GetType().Name, Name, message);
					break;
				case TraceLevel.Verbose:
					// Trace.WriteLine has no format overload, so the whole line is built here with
					// the invariant culture.
					Trace.WriteLine(
						string.Format(
							CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} : {1} : {2} - {3}", DateTime.Now,
							GetType().Name, Name, message));
					break;
				case TraceLevel.Off:
					break;
				default:
					// Values outside the enum, such as (TraceLevel)9, are rejected here.
					throw new ArgumentOutOfRangeException("level", level, "'level' not a valid value.");
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[NotifyPropertyChangedInvocator]
		protected override void OnPropertyChanged(string propertyName)
		{
			LogToDebug("Property changing: " + propertyName);

			base.OnPropertyChanged(propertyName);

			LogToDebug("Property changed: " + propertyName);
		}

		public Game Game
		{
			get { return _game; }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ModeChanged([NotNull] object sender, [NotNull] ModeChangeEventArgs e)
		{
			// Catching here means that an exception from an element's override is passed to
			// ErrorManager instead of escaping into the code that raised the game event.
			try
			{
				OnModeChanged(e.PreviousMode, e.NewMode);
			}
			catch (Exception ex)
			{
				ErrorManager.OnUnhandledException(ex);
			}
		}

		/// <summary>
		/// previousMode is annotated as possibly null, while newMode is always expected to be set.
		/// </summary>
		protected virtual void OnModeChanged([CanBeNull] Mode previousMode, [NotNull] Mode newMode)
		{
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ModeChanging([NotNull] object sender, [NotNull] ModeChangeEventArgs e)
		{
			try
			{
				OnModeChanging(e.PreviousMode, e.NewMode);
			}
			catch (Exception ex)
			{
				ErrorManager.OnUnhandledException(ex);
			}
		}

		protected virtual void OnModeChanging([CanBeNull] Mode previousMode, [NotNull] Mode newMode)
		{
		}

		/// <summary>
		/// Unlike the mode handlers, these lifecycle handlers do not catch exceptions, so a
		/// throwing override propagates to the code that raises the game event.
		/// </summary>
		private void GameStopped([NotNull] object sender, [NotNull] EventArgs e)
		{
			OnGameStopped();
		}

		private void GameStarted([NotNull] object sender, [NotNull] EventArgs e)
		{
			OnGameStarted();
		}

		private void GameStopping([NotNull] object sender, [NotNull] EventArgs e)
		{
			OnGameStopping();
		}

		private void GameStarting([NotNull] object sender, [NotNull] EventArgs e)
		{
			OnGameStarting();
		}

		protected virtual void OnGameStopped()
		{
		}

		protected virtual void OnGameStarted()
		{
		}

		protected virtual void OnGameStopping()
		{
		}

		protected virtual void OnGameStarting()
		{
		}

		protected virtual void OnMessageReceived([NotNull] IMessage message)
		{
		}

		/// <summary>
		/// The sender may be null. The message is logged for debugging before the hook runs.
		/// </summary>
		private void MessageReceived([CanBeNull] object sender, [NotNull] MessageSentEventArgs e)
		{
			LogToDebug("Message received: {0}", e.Message);

			OnMessageReceived(e.Message);
		}

		/// <summary>
		/// Name identifies the element in trace output.
		/// </summary>
		[NotNull]
		public abstract string Name { get; }
	}
}
