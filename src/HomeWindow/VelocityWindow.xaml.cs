/*
 * Opens a window owned by the application's main window; once it has loaded, its tv2ch browser
 * control navigates to a fixed page.
 */
namespace Ixrodor.Frontend.HomeWindow
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// VelocityWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class VelocityWindow: Window
	{
		public VelocityWindow()
		{
			this.Owner = Application.Current.MainWindow;
			InitializeComponent();
		}

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			this.tv2ch.Navigate( new Uri( "http://www.tv2ch.info/?1" ) );
		}
	}

}
