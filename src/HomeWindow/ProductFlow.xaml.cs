/*
 * Shows a horizontally scrolling strip of product promotion views. One overload picks an associate
 * tag at random and looks the product up asynchronously. On a usable reply it inserts a view at a
 * random position and records the promotion in the affiliate preferences. The other overload
 * builds a view from stored product data and appends it. SetCentralItemIndex scrolls to an item,
 * and the size handler sets the side margins.
 */
using System.Linq;
using System.Windows;
using Ixrodor.Advertise.Amazon;
using Ixrodor.Advertise.Amazon.DataModel;
using Ixrodor.Frontend.Configuration;

namespace Ixrodor.Frontend.HomeWindow {
    /// <summary>
    /// ProductFlow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductFlow {
        public ProductFlow() {
            InitializeComponent();
        }

        public void ClearPromotions() {
            this.stack.Children.Clear();
        }

        public void AddProductPromotion(BoardKey boardKey, string idType, string productId, string userAssociateTag, string userScreenName, string userComment, string nodeAssociateTag) {
            // 広告するタグの候補は、
            // 1. 配布元
            // 2. 掲示板ノード
            // 3. コメントユーザー
            // の順に並べ、自分のタグは除く
            var tags = new[] {
                Program.ASSOCIATE_TAG,
                Program.ASSOCIATE_TAG,
                nodeAssociateTag,
                userAssociateTag,
                userAssociateTag,
                userAssociateTag,
                userAssociateTag,
                userAssociateTag,
                userAssociateTag,
                userAssociateTag,
            }.Where(tag => !string.IsNullOrEmpty(tag))
                .Where(tag => !string.Equals(tag, Program.Preferences.Affliate.AssociateTag, System.StringComparison.OrdinalIgnoreCase))
                .ToArray();
            // If every candidate was removed, the lookup still runs with a single null tag.
            if (tags.Length == 0) {
                tags = new string[1];
            }
            // Repeats act as weights. With all three tags kept, the distribution tag wins 2 in 10
            // draws, the node tag 1 in 10 and the commenter's tag 7 in 10.
            var associateTag = tags[rng.Next(tags.Length)];
            var url = amazon.CreateUrlForItemLookup(productId, associateTag, ItemLookupResponseGroup.AssociatesContentOrientedGroup);

            // Nothing is added when the reply, its item list, the first item or that item's
            // attributes are missing.
            AmazonUtility.FetchItemLookupResponse(url, response => {
                if (response == null || response.Items == null) {
                    return;
                }
                var item = response.Items.ItemCollection.FirstOrDefault();
                if (item == null || item.ItemAttributes == null) {
                    return;
                }
                var view = new ProductView(item, userScreenName, userComment);
                // Next(count) returns 0 to count−1, so the view goes before an existing one, or at
                // 0 when the strip is empty.
                var index = rng.Next(this.stack.Children.Count);
                this.stack.Children.Insert(index, view);

                // Empty input strings are stored as null in the history.
                Program.Preferences.Affliate.AddPromotionHistory(
                    boardKey,
                    idType,
                    productId,
                    item.ItemAttributes.Title,
                    item.ItemAttributes.ProductGroup,
                    item.ItemAttributes.AnyCreator,
                    item.LargeImage == null ? null : item.LargeImage.URL,
                    item.ForAdult,
                    item.DetailPageURL,
                    string.IsNullOrEmpty(userAssociateTag) ? null : userAssociateTag,
                    string.IsNullOrEmpty(userScreenName) ? null : userScreenName,
                    string.IsNullOrEmpty(userComment) ? null : userComment,
                    string.IsNullOrEmpty(nodeAssociateTag) ? null : nodeAssociateTag);
            });
        }

        public void AddProductPromotion(ProductInfo productInfo) {
            // Promotions must hold at least one entry, since First throws on an empty sequence.
            // Only the first entry's URL, screen name and comment are used, and no history is
            // recorded.
            var promotion = productInfo.Promotions.First();
            var item = new Item {
                ASIN = productInfo.ProductId,
                DetailPageURL = promotion.AffiliateUrl,
                ItemAttributes = new ItemAttributes {
                    Title = productInfo.Title,
                    Manufacturer = productInfo.Creator,
                    ProductGroup = productInfo.Genre,
                    IsAdultProduct = productInfo.ForAdult,
                },
                LargeImage = new Image { URL = productInfo.ImageUrl },
            };
            var view = new ProductView(item, promotion.ScreenName, promotion.Comment);
            this.stack.Children.Add(view);
        }

        public void SetCentralItemIndex(int i) {
            var n = this.stack.Children.Count;
            if (n > 0) {
                // 位置を更新するためには UpdateLayout が必要
                this.UpdateLayout();
                // Items are taken as equal width. A 1000-pixel stack with 5 children gives 200
                // each, so index 2 scrolls to 400.
                var itemWidth = this.stack.ActualWidth / n;
                var offset = itemWidth * i;
                if (offset < 0.0) {
                    offset = 0.0;
                }
                this.ScrollToHorizontalOffset(offset);
            }
        }

        private void ScrollViewer_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e) {
            // A width of 800 gives 300 on each side; widths below 200 give no margin.
            var margin = System.Math.Max(0.0, e.NewSize.Width / 2 - 100);
            this.stack.Margin = new Thickness(margin, 0.0, margin, 0.0);
        }

        static readonly AmazonClient amazon = new AmazonClient(Program.AWS_ACCESS_KEY, Program.AWS_SECRET_KEY);
        /// <summary>
        /// One generator is shared by tag choice and insert position.
        /// </summary>
        static readonly System.Random rng = new System.Random();
    }
}
