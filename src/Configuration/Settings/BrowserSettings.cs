/*
 * Holds browser display options, XML-serialized as attributes plus a nested font element. Defaults
 * come from the constructor, and Import copies another instance's values into this one.
 */
using System.Xml.Serialization;

using Drawing = System.Drawing;

namespace Ixrodor.Frontend.Configuration.Settings {
    // ブラウザ設定
    public class BrowserSettings {
        // コメントを色分けするかどうか
        [XmlAttribute("colorful")]
        public bool Colorful { get; set; }
        // 画像を表示するかどうか
        [XmlAttribute("showImage")]
        public bool ShowImage { get; set; }
        // 簡易描画を行うか
        [XmlAttribute("simpleMode")]
        public bool SimpleMode { get; set; }

        // 画像の高さ
        [XmlIgnore]
        public int ImageHeightInPixel { get; set; }

        // フォント
        [XmlElement("font")]
        public FontSettings Font = new FontSettings("ＭＳ Ｐゴシック", 12.0f, Drawing.FontStyle.Regular);

        /// <summary>
        /// Image height is not serialized, so a loaded instance keeps 120 until Import copies a
        /// value in. Colorful and SimpleMode start false.
        /// </summary>
        public BrowserSettings() {
            ShowImage = true;
            ImageHeightInPixel = 120;
        }

        // 値の代入
        public void Import(BrowserSettings value) {
            Colorful = value.Colorful;
            ShowImage = value.ShowImage;
            SimpleMode = value.SimpleMode;
            ImageHeightInPixel = value.ImageHeightInPixel;
            // The font is updated through Import instead of swapping the Font reference.
            Font.Import(value.Font);
        }
    }
}
