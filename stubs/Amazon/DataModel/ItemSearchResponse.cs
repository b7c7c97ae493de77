// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // ItemSearch の応答
    public class ItemSearchResponse {
        public Items Items { get; set; }
    }
}
