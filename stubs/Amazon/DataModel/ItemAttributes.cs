// Stand-in for the Amazon Product Advertising API response model (Ixrodor.Advertise.Amazon.DataModel):
// an ad service that cannot be reached here; AmazonUtility fills it from the catalogue.
namespace Ixrodor.Advertise.Amazon.DataModel {
    // 商品の属性
    public class ItemAttributes {
        public string Title { get; set; }

        // 作者・アーティスト・監督など
        public string Creator { get; set; }

        public string Manufacturer { get; set; }

        public string ProductGroup { get; set; }

        public bool IsAdultProduct { get; set; }

        // 作者があれば作者、無ければメーカー
        public string AnyCreator {
            get { return string.IsNullOrEmpty(this.Creator) ? this.Manufacturer : this.Creator; }
        }
    }
}
