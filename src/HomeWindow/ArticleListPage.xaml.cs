/*
 * Page listing the articles of one board, with a filter combo box whose history comes from
 * preferences. Typing restarts a one-second timer and disables the list until the tick applies the
 * filter. filter.Tag holds the last applied filter text, so reloadList skips work when the text is
 * unchanged; Reload clears it to force a rebuild after taking a new snapshot. Reload also refills
 * a product promotion strip. Starting a chat moves the filter text to the front of a history
 * capped at 20 entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Ixrodor.Frontend.HomeWindow
{
	/// <summary>
	/// ArticleListPage.xaml の相互作用ロジック
	/// </summary>
	public partial class ArticleListPage
		: Page
	{
		readonly Board board;
		readonly MainWindow main;
		/// <summary>
		/// Background priority; used only to debounce typing in the filter box.
		/// </summary>
		readonly System.Windows.Threading.DispatcherTimer timerFilter
			= new System.Windows.Threading.DispatcherTimer( System.Windows.Threading.DispatcherPriority.Background );
		public ArticleListPage( Board board )
		{
			this.board = board;
			this.main = Application.Current.MainWindow as MainWindow;

			this.InitializeComponent();

			timerFilter.Interval = TimeSpan.FromMilliseconds( 1000 );
			timerFilter.Tick += timerFilter_Tick;
		}
		private void Page_Initialized( object sender, EventArgs e )
		{
			this.filter.Items.Clear();
			foreach ( string text in Program.Preferences.MainWindow.ArticleFilterList )
				this.filter.Items.Add( text );

			this.filter.Text = string.Empty;
		}

		private void Page_Loaded( object sender, RoutedEventArgs e )
		{
			this.Reload();
		}

		void Reload()
		{
			try
			{
				// Clearing Tag makes reloadList rebuild even when the filter text is unchanged, so
				// the new snapshot is shown.
				this.filter.Tag = null;
				this.board.CreateSnapshot();
				this.reloadList( this.filter.Text );
			}
			catch
			{
				// A failure in the snapshot or the list rebuild shows this message, and the
				// promotion section below still runs.
				MessageBox.Show( "スレ一覧の取得に失敗しました。", "通信エラー" );
			}

			// Any exception in this block is ignored, leaving the strip in whatever state it had
			// reached.
			try
			{
				this.productFlow.ClearPromotions();
				if ( !Program.Preferences.MainWindow.EnableProductPromotion )
				{
					this.productView.Visibility = Visibility.Collapsed;
				}
				else
				{
					Configuration.ProductInfo[] products = Program.Preferences.Affliate.GetProducts( this.board.Key, 16, 16 );
					if ( products.Length == 0 )
					{
						this.productView.Visibility = Visibility.Collapsed;
					}
					else
					{
						this.productView.Visibility = Visibility.Visible;

						foreach ( Configuration.ProductInfo p in products )
							this.productFlow.AddProductPromotion( p );

						DateTime now = Chronos.Now;
						// Centres the flow on the product whose LastPromoted lies nearest to now
						// in absolute hours. Example: differences of -5 h, 2 h and 10 h select
						// index 1. OrderBy is stable, so ties keep the earlier product.
						Configuration.ProductInfo nearest = products.OrderBy( p =>
							Math.Abs( Configuration.Settings.AffiliateSettings.GetTimeDifferential( now, p.LastPromoted ).TotalHours ) ).FirstOrDefault();
						int index = Array.IndexOf( products, nearest );
						if ( index >= 0 )
							this.productFlow.SetCentralItemIndex( index );
					}
				}
			}
			catch { }
		}
		private void reloadList( string filterText )
		{
			// A null Tag never equals a string, so the first call after Reload always rebuilds.
			if ( object.Equals( this.filter.Tag, filterText ) )
				return;

			BoardSnapshot snapshot = this.board.LatestSnapshot;
			var col = FilterUtility.FilterCollection( filterText, snapshot.ArticleCollection,
				FilterUtility.NormalizeText, cand => new[] { cand.Title } );

			this.threadlist.Items.Clear();
			foreach ( var article in col )
				this.threadlist.Items.Add( new ArticleViewItem( this.board, article ) );

			// Tag is recorded only after the list has been rebuilt.
			this.filter.Tag = filterText;
		}
		private void Command_Reload_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			this.Reload();
		}

		private void BackToBoardListButton_Click( object sender, RoutedEventArgs e )
		{
			this.NavigationService.GoBack();
		}

		private void threadlist_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			IxrodorCommands.Start.Execute( Program.Preferences.MainWindow.LiveChatMode, this.threadlist );
		}

		private void filter_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			switch ( e.Key )
			{
				// Delete and Back are forwarded from the preview event, so they restart the
				// debounce like other keys.
				case Key.Delete:
				case Key.Back:
					this.filter_KeyDown( sender, e );
					break;
			}
		}

		private void filter_KeyDown( object sender, KeyEventArgs e )
		{
			// Stop-then-Start resets the interval, so the filter applies one second after the last
			// key. The list stays disabled until the tick.
			this.threadlist.IsEnabled = false;
			this.timerFilter.Stop();
			this.timerFilter.Start();
		}

		private void timerFilter_Tick( object sender, EventArgs e )
		{
			this.timerFilter.Stop();
			reloadList( this.filter.Text );
			this.threadlist.IsEnabled = true;
		}

		private void filter_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// With no added item the typed text is used; otherwise the chosen history entry is
			// applied directly.
			if ( e.AddedItems.Count == 0 )
				reloadList( this.filter.Text );
			else
				reloadList( e.AddedItems[0].ToString() );
		}

		private void Command_Start_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			e.Handled = true;
			// The parameter must be the name or numeric text of a LiveChatMode, or Enum.Parse
			// throws. Double-click passes the LiveChatMode from preferences.
			LiveChatMode mode = (LiveChatMode) Enum.Parse( typeof( LiveChatMode ), e.Parameter.ToString() );

			ArticleViewItem item = this.threadlist.SelectedItem as ArticleViewItem;
			if ( item != null )
			{
				string filterText = this.filter.Text.Trim();
				if ( filterText.Length > 0 )
				{
					// Moves the text to the front, dropping any earlier copy, then trims to 20
					// entries. Example: 20 entries plus new text gives 21, and index 20 is
					// removed. The combo box items are reordered the same way but are not trimmed.
					Program.Preferences.MainWindow.ArticleFilterList.Remove( filterText );
					Program.Preferences.MainWindow.ArticleFilterList.Insert( 0, filterText );
					while ( Program.Preferences.MainWindow.ArticleFilterList.Count > 20 )
						Program.Preferences.MainWindow.ArticleFilterList.RemoveAt( 20 );

					this.filter.Items.Remove( filterText );
					this.filter.Items.Insert( 0, filterText );
					this.filter.SelectedIndex = 0;
				}

				// The trimmed filter text is passed even when empty.
				this.main.StartLiveChat( item.Board, item.Article, true, filterText, mode );
			}
		}
	}
}
