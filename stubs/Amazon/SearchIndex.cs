// Stand-in for the Amazon Product Advertising API (Ixrodor.Advertise.Amazon): an ad service that
// cannot be reached here. Answers come from stubs/Amazon/catalogue.xml.
namespace Ixrodor.Advertise.Amazon {
    // 検索する商品の分類。All はすべての分類から探す。ほかはカタログの SearchIndex 属性の値
    public enum SearchIndex {
        All,
        Books,
        Music,
        DVD,
    }
}
