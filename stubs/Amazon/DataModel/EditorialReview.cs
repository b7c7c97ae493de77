// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // 紹介文。Content は <br> で改行する HTML
    public class EditorialReview {
        public string Source { get; set; }

        public string Content { get; set; }
    }
}
