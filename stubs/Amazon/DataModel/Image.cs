// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // 商品画像
    public class Image {
        public string URL { get; set; }
    }
}
