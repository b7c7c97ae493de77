// Stand-in for the Amazon Product Advertising API client (Ixrodor.Advertise.Amazon): an ad
// service that cannot be reached here. It makes the request URLs on a base address from
// appSettings "AmazonEndpoint" (this machine); AmazonUtility answers them from the catalogue.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Ixrodor.Advertise.Amazon {
    public class AmazonClient {
        // 要求の URL の基 (App.config の AmazonEndpoint)
        public static string Endpoint = ConfigurationManager.AppSettings["AmazonEndpoint"];

        private readonly string accessKeyId;

        // 秘密鍵で署名する相手はいない
        public AmazonClient(string accessKeyId, string secretAccessKey) {
            this.accessKeyId = accessKeyId;
        }

        // ASIN で商品を引く URL
        public Uri CreateUrlForItemLookup(string itemId, string associateTag, ItemLookupResponseGroup responseGroup) {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal) {
                { "Operation", "ItemLookup" },
                { "ItemId", itemId },
                { "ResponseGroup", responseGroup.ToString() },
            };
            if (!string.IsNullOrEmpty(associateTag)) {
                parameters.Add("AssociateTag", associateTag);
            }
            return this.CreateUrl(parameters);
        }

        // 分類とキーワードで商品を探す URL
        public Uri CreateUrlForItemSearch(SearchIndex index, ItemSearchResponseGroup responseGroup, ItemSearchParameters parameters) {
            return this.CreateUrl(new SortedDictionary<string, string>(StringComparer.Ordinal) {
                { "Operation", "ItemSearch" },
                { "SearchIndex", index.ToString() },
                { "Keywords", parameters.Keywords },
                { "ResponseGroup", responseGroup.ToString() },
            });
        }

        // 共通の項目を足し、名前順に並べた問い合わせを Endpoint に付ける
        private Uri CreateUrl(SortedDictionary<string, string> parameters) {
            parameters.Add("Service", "AWSECommerceService");
            parameters.Add("AWSAccessKeyId", this.accessKeyId);
            parameters.Add("Timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            var query = string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            return new Uri(new Uri(Endpoint).GetLeftPart(UriPartial.Path) + "?" + query);
        }
    }
}
