using System.Windows;
using System.Windows.Controls;
using Haplous.ViewModel;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// Shows a game: its background behind its blocks, scaled from the game area to the control.
	/// </summary>
	public partial class GameArea : UserControl
	{
		[NotNull]
		private readonly GameAreaViewModel _viewModel = new GameAreaViewModel();

		public GameArea()
		{
			InitializeComponent();

			DataContext = _viewModel;
			SizeChanged += GameAreaSizeChanged;
			Unloaded += GameAreaUnloaded;
		}

		/// <summary>
		/// The game shown; the view model starts a game given to it and stops the one it replaces.
		/// </summary>
		[CanBeNull]
		public Game Game
		{
			get { return _viewModel.Game; }
			set { _viewModel.Game = value; }
		}

		private void GameAreaSizeChanged([NotNull] object sender, [NotNull] SizeChangedEventArgs e)
		{
			_viewModel.ActualSize.Width = e.NewSize.Width;
			_viewModel.ActualSize.Height = e.NewSize.Height;
		}

		private void GameAreaUnloaded([NotNull] object sender, [NotNull] RoutedEventArgs e)
		{
			_viewModel.Unloaded();
		}
	}
}
