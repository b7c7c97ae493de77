// Stand-in for the Amazon Product Advertising API (Ixrodor.Advertise.Amazon): an ad service that
// cannot be reached here. Answers come from stubs/Amazon/catalogue.xml.
namespace Ixrodor.Advertise.Amazon {
    // ItemLookup の ResponseGroup (URL にそのまま載る)
    public enum ItemLookupResponseGroup {
        AssociatesContentOrientedGroup,
    }
}
