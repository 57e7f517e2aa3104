using System;
using System.Diagnostics;
using System.Drawing;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// A game: its area, its layers of elements and its modes. It makes the layers, modes and
	/// pictures, tells its elements when it starts, stops and changes mode, and carries messages to
	/// them.
	/// </summary>
	[DebuggerDisplay("Game: Name={Name}; IsPlaying={IsPlaying}")]
	public class Game : NotifyObject
	{
		[NotNull]
		private readonly RootDictionary<Layer> _layers = new RootDictionary<Layer>("Layers");

		[NotNull]
		private readonly string _name;

		[NotNull]
		private readonly SizeInt32 _size = new SizeInt32();

		[CanBeNull]
		private Mode _activeMode;

		private bool _isPlaying;

		public Game([NotNull] string name)
		{
			Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace);

			_name = name;
		}

		public event EventHandler Starting;

		public event EventHandler Started;

		public event EventHandler Stopping;

		public event EventHandler Stopped;

		public event EventHandler<ModeChangeEventArgs> ModeChanging;

		public event EventHandler<ModeChangeEventArgs> ModeChanged;

		public event EventHandler<MessageSentEventArgs> MessageSent;

		[NotNull]
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The game area, in game units.
		/// </summary>
		[NotNull]
		public SizeInt32 Size
		{
			get { return _size; }
		}

		/// <summary>
		/// The layers in the order they were made.
		/// </summary>
		[NotNull]
		public RootDictionary<Layer> Layers
		{
			get { return _layers; }
		}

		/// <summary>
		/// Setting another mode raises ModeChanging, changes the mode and then raises ModeChanged,
		/// both with the previous mode (null the first time) and the new one.
		/// </summary>
		[CanBeNull]
		public Mode ActiveMode
		{
			get { return _activeMode; }
			set
			{
				Validation.ValidateArgument(value, "value");

				var previousMode = _activeMode;
				if (previousMode == value)
				{
					return;
				}

				var args = new ModeChangeEventArgs(previousMode, value);
				Raise(ModeChanging, args);
				OnPropertyChanged("ActiveMode", ref _activeMode, value);
				Raise(ModeChanged, args);
			}
		}

		public bool IsPlaying
		{
			get { return _isPlaying; }
		}

		/// <summary>
		/// Raises Starting, starts playing and raises Started; does nothing while playing.
		/// </summary>
		public void Start()
		{
			if (_isPlaying)
			{
				return;
			}

			Raise(Starting, EventArgs.Empty);
			OnPropertyChanged("IsPlaying", ref _isPlaying, true);
			Raise(Started, EventArgs.Empty);
		}

		/// <summary>
		/// Raises Stopping, stops playing and raises Stopped; does nothing while stopped.
		/// </summary>
		public void Stop()
		{
			if (!_isPlaying)
			{
				return;
			}

			Raise(Stopping, EventArgs.Empty);
			OnPropertyChanged("IsPlaying", ref _isPlaying, false);
			Raise(Stopped, EventArgs.Empty);
		}

		/// <summary>
		/// Makes a layer and adds it to <see cref="Layers"/>.
		/// </summary>
		[NotNull]
		public Layer CreateLayer([NotNull] string name)
		{
			var layer = new Layer(this, name);
			_layers.Add(layer);
			return layer;
		}

		[NotNull]
		public Mode CreateMode([NotNull] string name)
		{
			return new Mode(this, name);
		}

		[NotNull]
		public Picture CreatePicture([NotNull] string name, [NotNull] Image image)
		{
			return new Picture(this, name, image);
		}

		/// <summary>
		/// Sends the message to every element of the game.
		/// </summary>
		public void SendMessage([NotNull] IMessage message)
		{
			Validation.ValidateArgument(message, "message");

			Raise(MessageSent, new MessageSentEventArgs(message));
		}

		private void Raise<T>([CanBeNull] EventHandler<T> handler, [NotNull] T args)
		{
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private void Raise([CanBeNull] EventHandler handler, [NotNull] EventArgs args)
		{
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
