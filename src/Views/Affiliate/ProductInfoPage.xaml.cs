/*
 * Shows one Amazon product, bound as DataContext, with its editorial reviews and lets the user
 * advertise it over the P2P network. The advertisement is sent through manager.PeerManager and
 * targeted at the keys of the articles currently monitored by manager.ChannelManager. The
 * associate tag and screen name boxes start from preferences, and the change handlers copy every
 * edit back to them.
 */
using System;
using System.Linq;
using Ixrodor.Advertise.Amazon.DataModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Navigation;
using Ixrodor.Advertise.Amazon;

namespace Ixrodor.Frontend.Views.Affiliate
{
    /// <summary>
    /// アマゾンアソシエイト広告の操作画面
    /// </summary>
    public partial class ProductInfoPage : Page
    {
        /// <summary>
        /// May be null; the send button then does nothing.
        /// </summary>
        DataManager manager;

        public ProductInfoPage(DataManager manager, Item item)
        {
            this.manager = manager;

            this.InitializeComponent();
            this.associateTag.Text = Program.Preferences.Affliate.AssociateTag;
            this.screenName.Text = Program.Preferences.Affliate.ScreenName;
            this.Title = "商品: " + item.ItemAttributes.Title;
            this.DataContext = item;

            // Each review becomes a bold, underlined source paragraph followed by its content.
            // Only "<br>" and "<br />" are turned into line breaks; other markup stays as text.
            if (item.EditorialReviews != null)
            {
                foreach (var review in item.EditorialReviews)
                {
                    Paragraph paragraph = new Paragraph(new Run(review.Source));
                    paragraph.FontWeight = FontWeights.Bold;
                    paragraph.TextDecorations.Add(TextDecorations.Underline);
                    this.reviewSection.Blocks.Add(paragraph);

                    paragraph = new Paragraph(new Run(review.Content.Replace("<br>", Environment.NewLine).Replace("<br />", Environment.NewLine)));
                    this.reviewSection.Blocks.Add(paragraph);
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.manager == null)
                return;

            Item item = (Item)this.DataContext;
            ArticleKey[] monitors = this.manager.ChannelManager.GetMonitoringArticles().Select(article => article.Key).ToArray();

            string screenName = this.screenName.Text.Trim();
            string comment = this.reviewComment.Text.Trim();

            // Trimmed values are cut to 35 and 70 UTF-16 characters before sending.
            if (screenName.Length > 35)
                screenName = screenName.Substring(0, 35);
            if (comment.Length > 70)
                comment = comment.Substring(0, 70);

            int result = this.manager.PeerManager.AdvertiseProduct(
                "ASIN", item.ASIN, this.associateTag.Text.Trim(),
                screenName, comment, monitors);

            // A result of 0 is read as no P2P connection; any other value counts as sent.
            if (result == 0)
            {
                MessageBox.Show(Window.GetWindow(this), "P2Pネットワークに接続していません。",
                    "エラー", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            MessageBox.Show(Window.GetWindow(this), "送信しました。",
                "通信結果", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            // Returns to the previous page only after a successful send.
            this.NavigationService.GoBack();
        }

        private void associateTag_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Saved on every keystroke, as is the screen name below.
            Program.Preferences.Affliate.AssociateTag = this.associateTag.Text;
        }

        private void screenName_TextChanged(object sender, TextChangedEventArgs e)
        {
            Program.Preferences.Affliate.ScreenName = this.screenName.Text;
        }
    }
}
