/*
 * Builds the board list by downloading the board menu page at BoardMenuUrl and scanning it with
 * one regex. The regex matches either bold group headings or links. A heading sets the current
 * group, and each following link that resolves to a board of this provider's service becomes a
 * BoardInfo in that group. Providers exposes a fixed single-entry list.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using Ixrodor.Providers;

namespace Ixrodor {
    // 板一覧を提供するもの ("2ch.net")。スナップショットは板メニュー (bbsmenu.html) から作る
    public class Provider : SnapshotContainer<ProviderSnapshot> {
        /// <summary>
        /// Alternation: the first branch captures a heading into "group"; the second captures an
        /// anchor's href (quotes optional) into "url" and its text into "title".
        /// </summary>
        private static readonly Regex menuPattern = new Regex(
            @"<B>(?<group>[^<]*)</B>|<A\s+HREF=""?(?<url>[^\s"">]+)""?[^>]*>(?<title>[^<]*)</A>",
            RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

        private static readonly Provider[] providers = { new Provider("2ch.net", NichannelService.Instance) };

        private readonly string name;
        private readonly Service service;

        static Provider() {
            // Runs once, before any Provider is used. If the key is missing, BoardMenuUrl is null
            // until someone assigns it.
            BoardMenuUrl = ConfigurationManager.AppSettings["BoardMenuUrl"];
        }

        private Provider(string name, Service service) {
            this.name = name;
            this.service = service;
        }

        // 板メニューのアドレス (App.config の BoardMenuUrl)
        public static string BoardMenuUrl { get; set; }

        public static IEnumerable<Provider> Providers {
            get { return providers; }
        }

        protected override ProviderSnapshot Fetch() {
            string html;
            var request = NetUtility.CreateRequest(BoardMenuUrl);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), NichannelUtil.Encoding)) {
                html = reader.ReadToEnd();
            }

            var boards = new List<BoardInfo>();
            // Links that appear before the first heading get a null group.
            string group = null;
            foreach (Match m in menuPattern.Matches(html)) {
                if (m.Groups["group"].Success) {
                    // The heading stays current for all following links until the next heading
                    // replaces it.
                    group = WebUtility.HtmlDecode(m.Groups["group"].Value.Trim());
                    continue;
                }
                // 板の URL だけを拾う (スレッドや外部のページへのリンクは除く)
                BoardDesc? boardDesc;
                ArticleDesc? articleDesc;
                // ParseUrl must pick this provider's own service, and the URL must give a board
                // but no thread. Thread links, other sites' links and unparsable links are all
                // dropped.
                if (Service.ParseUrl(m.Groups["url"].Value, out boardDesc, out articleDesc) == this.service
                    && boardDesc != null && articleDesc == null) {
                    boards.Add(new BoardInfo(this.service, WebUtility.HtmlDecode(m.Groups["title"].Value.Trim()), group, boardDesc.Value));
                }
            }
            return new ProviderSnapshot(boards.ToArray());
        }

        public override string ToString() {
            return this.name;
        }
    }
}
