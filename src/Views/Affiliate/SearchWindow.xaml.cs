/*
 * Builds a keyword search from the text box and the chosen search index, shows a busy indicator
 * while the response is fetched, and then either reports no hits or opens a product list page in
 * the content frame. The text box clears its initial text on first focus and selects all of its
 * text on later focuses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixrodor.Advertise.Amazon;
using Ixrodor.Advertise.Amazon.DataModel;

namespace Ixrodor.Frontend.Views.Affiliate
{
	/// <summary>
	/// SearchWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SearchWindow : Window
	{
		private readonly DataManager manager;
		private readonly AmazonClient amazon = new AmazonClient("YOUR_ACCESS_KEY_ID", "YOUR_SECRET_ACCESS_KEY");

		public SearchWindow(DataManager manager)
		{
			this.manager = manager;
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Full-width spaces become plain spaces, so the keywords are separated normally.
			var keywords = this.searchText.Text.Replace('\u3000', ' ');
			// The list text must name a SearchIndex member, ignoring case, or Enum.Parse throws
			// before any request starts.
			var index = (SearchIndex)Enum.Parse(typeof(SearchIndex), this.searchIndexList.Text, true);
			var param = ItemSearchParameters.CreateForKeywords(keywords);
			var uri = this.amazon.CreateUrlForItemSearch(index, ItemSearchResponseGroup.ItemSearch, param);
			this.searchActivity.Visibility = Visibility.Visible;
			AmazonUtility.FetchItemSearchResponse(uri, response =>
				{
					// A missing response or item list counts as zero results.
					if (response == null || response.Items == null || response.Items.TotalResults == 0) {
						this.searchActivity.Visibility = Visibility.Hidden;
						MessageBox.Show(this, "商品が見つかりませんでした。", "検索結果", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return;
					}
					this.contentFrame.Navigate(new ProductListPage(this.manager, keywords, response.Items.ItemCollection));
					this.searchActivity.Visibility = Visibility.Hidden;
				});
		}

		private void searchText_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			this.searchText.Text = "";
			this.searchText.Foreground = SystemColors.WindowTextBrush;
			this.searchText.GotKeyboardFocus -= this.searchText_GotKeyboardFocus;
			this.searchText.GotKeyboardFocus += (_, __) =>
				{
					this.searchText.SelectAll();
				};
		}
	}
}
