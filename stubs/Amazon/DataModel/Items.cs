// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // 応答の Items 要素: 見つかった数と商品
    public class Items {
        public int TotalResults { get; set; }

        public Item[] ItemCollection { get; set; }
    }
}
