/*
 * Main window settings: position, the live chat mode with three derived selection flags, comment
 * and thread filters, and a few display options. The Selected properties exist for binding and are
 * not stored.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
	[XmlType("mainwindow")]
	public class MainWindow : NotifyPropertyChangedImpl
	{
		[XmlElement("position")]
		public PositionSettings Position = new PositionSettings();
		
		LiveChatMode liveChatMode;
		
		/// <summary>
		/// The three Selected flags are computed from liveChatMode, so every mode change notifies
		/// all of them; without this, bindings on the old mode's flag would keep showing it as
		/// selected.
		/// </summary>
		[XmlAttribute("mode")]
		public LiveChatMode LiveChatMode {
			get { return liveChatMode; }
			set {
				liveChatMode = value;
				FirePropertyChanged("LiveChatMode");
				FirePropertyChanged("OverlaySelected");
				FirePropertyChanged("BalloonSelected");
				FirePropertyChanged("BbsSelected");
			}
		}
		
		/// <summary>
		/// The setter ignores the assigned value, so assigning even false selects Overlay.
		/// </summary>
		[XmlIgnore]
		public bool OverlaySelected {
			get { return liveChatMode == LiveChatMode.Overlay; }
			set { LiveChatMode = LiveChatMode.Overlay; }
		}
		
		[XmlIgnore]
		public bool BalloonSelected {
			get { return liveChatMode == LiveChatMode.Balloon; }
			set { LiveChatMode = LiveChatMode.Balloon; }
		}
		
		[XmlIgnore]
		public bool BbsSelected {
			get { return liveChatMode == LiveChatMode.Bbs; }
			set { LiveChatMode = LiveChatMode.Bbs; }
		}
		
		/// <summary>
		/// It has no XML attribute marker, so as a public read/write property it is stored as a
		/// child element named IxrodorIsHereConfirmed.
		/// </summary>
		public bool IxrodorIsHereConfirmed { get; set; }
		
		[XmlAttribute("filter2")]
		public string FilterText = "番組ch BS実況 ラジオ実況";
		
		/// <summary>
		/// Stored as a threadFilter element that wraps one item element per string.
		/// </summary>
		[XmlArray("threadFilter")]
		public List<string> ArticleFilterList = new List<string>();
		
		bool overrideToOpenArticleList = true;
		
		[XmlAttribute]
		public bool OverrideToOpenArticleList {
			get { return overrideToOpenArticleList; }
			set {
				overrideToOpenArticleList = value;
				FirePropertyChanged("OverrideToOpenArticleList");
			}
		}
		
		/// <summary>
		/// EnableProductPromotion defaults to true.
		/// </summary>
		public MainWindow()
		{
			EnableProductPromotion = true;
		}
		
		[XmlAttribute]
		public bool EnableProductPromotion { get; set; }
	}
}
