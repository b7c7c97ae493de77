// Stand-in for the Amazon Product Advertising API (Ixrodor.Advertise.Amazon): an ad service that
// cannot be reached here. It answers the URLs AmazonClient makes from a small catalogue file
// shipped beside the program (stubs/Amazon/catalogue.xml, copied to Amazon/catalogue.xml).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using Ixrodor.Advertise.Amazon.DataModel;

namespace Ixrodor.Advertise.Amazon {
    public static class AmazonUtility {
        // カタログの場所。既定はプログラムのフォルダの Amazon/catalogue.xml
        private static readonly string CataloguePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Amazon", "catalogue.xml");

        // ItemId (ASIN) の商品を引き、結果を callback に渡す。答えられなければ null を渡す
        public static void FetchItemLookupResponse(Uri url, Action<ItemLookupResponse> callback) {
            Fetch(url, query => {
                var asin = query["ItemId"];
                var items = LoadCatalogue()
                    .Where(e => string.Equals((string) e.Element("ASIN"), asin, StringComparison.OrdinalIgnoreCase))
                    .Select(e => ToItem(e, query["AssociateTag"]))
                    .ToArray();
                return new ItemLookupResponse { Items = new Items { TotalResults = items.Length, ItemCollection = items } };
            }, callback);
        }

        // SearchIndex の分類 (All ならすべて) から、Keywords の語をすべて題名か作者に含む商品を探す
        public static void FetchItemSearchResponse(Uri url, Action<ItemSearchResponse> callback) {
            Fetch(url, query => {
                var index = query["SearchIndex"];
                var words = (query["Keywords"] ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var items = LoadCatalogue()
                    .Where(e => string.Equals(index, SearchIndex.All.ToString(), StringComparison.OrdinalIgnoreCase)
                        || string.Equals((string) e.Attribute("SearchIndex"), index, StringComparison.OrdinalIgnoreCase))
                    .Select(e => ToItem(e, query["AssociateTag"]))
                    .Where(item => words.Length > 0 && words.All(word => Contains(item.ItemAttributes.Title, word) || Contains(item.ItemAttributes.AnyCreator, word)))
                    .ToArray();
                return new ItemSearchResponse { Items = new Items { TotalResults = items.Length, ItemCollection = items } };
            }, callback);
        }

        // スレッドプールで答えを作り、呼び出したスレッドの同期コンテキスト (UI スレッド) があればそこで callback を呼ぶ
        private static void Fetch<T>(Uri url, Func<NameValueCollection, T> answer, Action<T> callback) where T : class {
            var context = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(_ => {
                T response;
                try {
                    // The URL is never requested. Its query is answered from the local catalogue,
                    // where the Product Advertising API would be called over HTTP.
                    response = answer(HttpUtility.ParseQueryString(url.Query));
                } catch (IOException) {
                    response = null;
                } catch (XmlException) {
                    response = null;
                }
                if (context != null) {
                    context.Post(state => callback(response), null);
                } else {
                    callback(response);
                }
            });
        }

        private static XElement[] LoadCatalogue() {
            return XDocument.Load(CataloguePath).Root.Elements("Item").ToArray();
        }

        private static Item ToItem(XElement e, string associateTag) {
            var url = (string) e.Element("DetailPageURL");
            // アソシエイトタグは商品ページの URL に付けて返す
            if (url != null && !string.IsNullOrEmpty(associateTag)) {
                url += (url.Contains("?") ? "&" : "?") + "tag=" + Uri.EscapeDataString(associateTag);
            }
            var attributes = e.Element("ItemAttributes");
            var image = e.Element("LargeImage");
            return new Item {
                ASIN = (string) e.Element("ASIN"),
                DetailPageURL = url,
                ItemAttributes = new ItemAttributes {
                    Title = (string) attributes.Element("Title"),
                    Creator = (string) attributes.Element("Creator"),
                    Manufacturer = (string) attributes.Element("Manufacturer"),
                    ProductGroup = (string) attributes.Element("ProductGroup"),
                    IsAdultProduct = (bool?) attributes.Element("IsAdultProduct") ?? false,
                },
                LargeImage = image == null ? null : new Image { URL = (string) image.Element("URL") },
                EditorialReviews = e.Elements("EditorialReviews").Elements("EditorialReview")
                    .Select(r => new EditorialReview { Source = (string) r.Element("Source"), Content = (string) r.Element("Content") })
                    .ToArray(),
            };
        }

        private static bool Contains(string text, string word) {
            return text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
