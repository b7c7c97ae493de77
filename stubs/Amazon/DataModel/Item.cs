// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // 商品
    public class Item {
        public string ASIN { get; set; }

        public string DetailPageURL { get; set; }

        public ItemAttributes ItemAttributes { get; set; }

        public Image LargeImage { get; set; }

        public EditorialReview[] EditorialReviews { get; set; }

        // アダルト商品か
        public bool ForAdult {
            get { return this.ItemAttributes != null && this.ItemAttributes.IsAdultProduct; }
        }
    }
}
