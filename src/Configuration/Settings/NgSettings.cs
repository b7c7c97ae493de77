/*
 * Keeps the NG filter list, serialized as a "filters" array. It passes each message through the
 * filters and prunes hash filters that are out of date.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings {
    // NG 設定
    [XmlType]
    public class NgSettings {
        // 期限切れのフィルタを削除する
        public void RemoveObsoleteFilters() {
            // 日本標準時の現在日時
            var today = Chronos.UtcNow.AddHours(9.0).Date;
            // ハッシュNGは当日更新したものだけを残す
            this.filters = filters.Where(f => f.Target != NgFilter.NgTarget.Hash || f.UpdateUtcTime.AddHours(9.0).Date >= today).ToArray();
        }

        // メッセージを処理する
        public void ProcessMessage(LiveChatMode mode, ref Message message) {
            if (filters.Length == 0) {
                return;
            }
            // Filters run in array order, and each may change the message through the ref. The
            // first one returning false rejects it, and later filters never see it.
            foreach (var f in filters) {
                // メッセージが NG されたら終了
                if (f.Process(mode, ref message) == false) {
                    return;
                }
            }
        }

        // NG アイテム
        [XmlArray("filters")]
        public NgFilter.NgCondition[] Filters {
            // Reads never yield null, even if the setter stored null.
            get { return this.filters ?? new NgFilter.NgCondition[0]; }
            set { this.filters = value; }
        }

        NgFilter.NgCondition[] filters = new NgFilter.NgCondition[0];
    }
}
