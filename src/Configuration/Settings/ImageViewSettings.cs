/*
 * XML-serialized image view settings: a transparency attribute and a nested position element,
 * created empty by default.
 */
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings {
    public class ImageViewSettings {
        [XmlAttribute("transparency")]
        public float Transparency { get; set; }

        [XmlElement("position")]
        public PositionSettings Position = new PositionSettings();
    }
}
