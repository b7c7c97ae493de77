/*
 * Shows one product Item, which is also its data context. The image tooltip is built from the
 * screen name and review comment, and a left click on the title opens the item's detail page.
 */
using System.Windows;
using System.Windows.Controls;
using Ixrodor.Advertise.Amazon;
using Ixrodor.Advertise.Amazon.DataModel;
using System.Windows.Input;
using System.Diagnostics;

namespace Ixrodor.Frontend.HomeWindow
{
	/// <summary>
	/// ProductView.xaml の相互作用ロジック
	/// </summary>
	public partial class ProductView
		: UserControl
	{
		readonly Item item;

		public ProductView( Item item, string screenName, string reviewComment )
		{
			this.item = item;
			this.InitializeComponent();
			this.DataContext = this.item;

			// Both present gives "comment (by name)", only a name gives the introduced-by text,
			// and only a comment gives the comment. With neither, no tooltip is set.
			if ( !string.IsNullOrEmpty( screenName ) && !string.IsNullOrEmpty( reviewComment ) )
				this.image.ToolTip = string.Format( "{0} (by {1})", reviewComment, screenName );
			else if ( !string.IsNullOrEmpty( screenName ) )
				this.image.ToolTip = string.Format( "{0} から紹介", screenName );
			else if ( !string.IsNullOrEmpty( reviewComment ) )
				this.image.ToolTip = string.Format( "{0}", reviewComment );
		}
		private Item Item { get { return (Item) this.DataContext; } }

		private void title_MouseDown( object sender, MouseButtonEventArgs e )
		{
			if ( string.IsNullOrEmpty( this.Item.DetailPageURL ) )
				return;

			// Only the left button opens the page; Process.Start hands the URL to the shell's
			// default handler.
			if ( e.ChangedButton != MouseButton.Left )
				return;

			Process.Start( Item.DetailPageURL );
			return;
		}

		private void textView_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			// Text is hidden at heights of 32 or less.
			this.textView.Visibility = e.NewSize.Height > 32 ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
