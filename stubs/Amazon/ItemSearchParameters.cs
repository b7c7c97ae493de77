// Stand-in for the Amazon Product Advertising API (Ixrodor.Advertise.Amazon): an ad service that
// cannot be reached here. Answers come from stubs/Amazon/catalogue.xml.
namespace Ixrodor.Advertise.Amazon {
    // ItemSearch の検索条件
    public class ItemSearchParameters {
        private ItemSearchParameters() {
        }

        // 空白で区切ったキーワード。すべてを含む商品が見つかる
        public string Keywords { get; private set; }

        public static ItemSearchParameters CreateForKeywords(string keywords) {
            return new ItemSearchParameters { Keywords = keywords };
        }
    }
}
