using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// Ticks the synchronized directors that listen to it. A cue is started when its game starts
	/// and stopped when its game stops.
	/// </summary>
	[DebuggerDisplay("Cue: Name={Name}; IsEnabled={IsEnabled}")]
	public abstract class Cue : ElementBase
	{
		[NotNull]
		private readonly object _enabledLock = new object();

		[NotNull]
		private readonly string _name;

		private volatile bool _isEnabled;

		protected Cue([NotNull] Game game, [NotNull] string name)
			: base(game)
		{
			Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace);

			_name = name;
		}

		public event EventHandler Tick;

		public override string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// True while the cue is started.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
		}

		/// <summary>
		/// Enables the cue and calls OnStart; does nothing while enabled.
		/// </summary>
		public void Start()
		{
			lock (_enabledLock)
			{
				if (_isEnabled)
				{
					return;
				}

				_isEnabled = true;
				OnStart();
			}
		}

		/// <summary>
		/// Disables the cue and calls OnStop; does nothing while disabled.
		/// </summary>
		public void Stop()
		{
			lock (_enabledLock)
			{
				if (!_isEnabled)
				{
					return;
				}

				_isEnabled = false;
				OnStop();
			}
		}

		protected abstract void OnStart();

		protected abstract void OnStop();

		protected void OnTick()
		{
			var handler = Tick;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected override void OnGameStarted()
		{
			Start();
		}

		protected override void OnGameStopping()
		{
			Stop();
		}
	}
}
