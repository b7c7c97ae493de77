/*
 * Preferences is the XML root of the application settings: nested settings objects are fields
 * serialized as child elements, and simple flags are attributes. Read loads preferences.xml from
 * the application base directory and falls back to defaults only when the file is missing. Write
 * serializes into memory before overwriting the file, and the static WriteForbidden flag turns
 * Write into a no-op that still reports success. Clone round-trips through the serializer to get
 * an independent copy. Several setters raise PropertyChanged through the base class so bound views
 * update.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend.Properties;
using Ixrodor.Frontend.Views;
using Ixrodor.Frontend.Views.Affiliate;
using Ixrodor.Frontend.Views.OverlayGdi;
using Ixrodor.Gfx;
using Ixrodor.Frontend.Configuration.Settings.Providers;
using System.Xml.Schema;
using System.Diagnostics.Eventing.Reader;
using System.Security.Cryptography;
using Ixrodor.Frontend.Configuration.NgFilter;
using System.Drawing.Text;
using Ixrodor.Gfx.Gdi;
using Ixrodor.Gfx.DirectX.CodePack;
using Ixrodor.Win32;
using System.Windows;

namespace Ixrodor.Frontend.Configuration
{
	[XmlRoot]
	public sealed class Preferences : NotifyPropertyChangedImpl
	{
		/// <summary>
		/// XmlSerializer runs this constructor before applying stored values, so these are the
		/// values used for attributes absent from the file.
		/// </summary>
		public Preferences()
		{
			AllowMultipleInstance = false;
			GroupImagesByBoard = true;
			GroupImagesByArticle = true;
		}
		
		/* バージョン */

		[XmlAttribute("version")]
		public string _version = System.Windows.Forms.Application.ProductVersion;

		/// <summary>
		/// Parsed from _version on every read; only the string is stored, and a string that is not
		/// a valid version makes the getter throw.
		/// </summary>
		[XmlIgnore]
		public Version Version {
			get { return new Version(_version); }
			set { _version = value.ToString(); }
		}
		
		/* 各種の設定要素 */

		[XmlElement("provider")]
		public Settings.ProviderSettings Provider = new Settings.ProviderSettings();

		[XmlElement("ng")]
		public Settings.NgSettings NgSettings = new Settings.NgSettings();

		/// <summary>
		/// A fresh Preferences gets a new random id, but a stored id replaces it on Read, so the id
		/// stays the same across runs once written.
		/// </summary>
		[XmlAttribute("id")]
		public Guid PeerId = Guid.NewGuid();

		[XmlElement("affiliate2")]
		public Settings.AffiliateSettings Affliate = new Settings.AffiliateSettings();

		[XmlElement("bbscomm")]
		public Settings.BbsComm BbsComm = new Settings.BbsComm();

		[XmlElement("p2pcomm")]
		public Settings.P2pComm P2pComm = new Settings.P2pComm();

		[XmlElement("twitter")]
		public Settings.Twitter Twitter = new Settings.Twitter();

		[XmlElement("mainwindow")]
		public Settings.MainWindow MainWindow = new Settings.MainWindow();

		[XmlElement("browsewindow")]
		public Settings.BrowseWindow BrowseWindow = new Settings.BrowseWindow();

		[XmlElement("balloonwindow")]
		public Settings.BalloonWindow BalloonWindow = new Settings.BalloonWindow();

		[XmlElement("overlaywindow")]
		public Settings.OverlayWindow OverlayWindow = new Settings.OverlayWindow();

		[XmlElement("imageTipWindow")]
		public Settings.ImageTipSettings ImageTipSettings = new Settings.ImageTipSettings();
		
		/* その他の設定属性 */
		
		[XmlAttribute("allowMultipleInstance")]
		public bool AllowMultipleInstance { get; set; }
		
		[XmlAttribute("confirmedDxAcceleration")]
		public bool ConfirmedDxAcceleration { get; set; }
		
		[XmlAttribute("confirmedMonitorVsync")]
		public bool ConfirmedMonitorVsync { get; set; }
		
		/// <summary>
		/// Read-only and not stored; it reports DwmApi.Available at the moment of the call.
		/// </summary>
		[XmlIgnore]
		public bool AeroCompositionEnabled {
			get { return DwmApi.Available; }
		}

		bool disableAeroComposition;

		[XmlAttribute("disableAeroComposition")]
		public bool DisableAeroComposition {
			get { return disableAeroComposition; }
			set {
				disableAeroComposition = value;
				FirePropertyChanged("DisableAeroComposition");
			}
		}

		[XmlAttribute("enableDirectX")]
		public bool EnableDirectX { get; set; }

		/// <summary>
		/// Falls back to GDI unless DirectX is enabled and the OS major version is at least 6; with
		/// major version 5, GdiDevice is returned even when EnableDirectX is true.
		/// </summary>
		public Device CreateProperGfxDevice()
		{
			if (!EnableDirectX || Environment.OSVersion.Version.Major < 6)
				return new GdiDevice();

			return new DxDevice();
		}

		/* 画像 */

		bool saveImage;

		[XmlAttribute("saveImage")]
		public bool SaveImage {
			get { return saveImage; }
			set {
				saveImage = value;
				FirePropertyChanged("SaveImage");
			}
		}
		
		/// <summary>
		/// A relative default, so it resolves against the current directory of whoever uses it.
		/// </summary>
		string saveImagePath = "Images";

		[XmlAttribute("saveImagePath")]
		public string SaveImagePath {
			get { return saveImagePath; }
			set {
				saveImagePath = value;
				FirePropertyChanged("SaveImagePath");
			}
		}

		[XmlAttribute("groupImagesByBoard")]
		public bool GroupImagesByBoard { get; set; }

		/// <summary>
		/// The stored attribute name differs from the property name, so renaming either side alone
		/// would change what existing files load into.
		/// </summary>
		[XmlAttribute("groupImagesByThread")]
		public bool GroupImagesByArticle { get; set; }

		bool groupImagesByDate = true;

		[XmlAttribute("groupImagesByDate")]
		public bool GroupImagesByDate {
			get { return groupImagesByDate; }
			set {
				groupImagesByDate = value;
				FirePropertyChanged("GroupImagesByDate");
			}
		}

		bool deleteExpiredImages = true;

		[XmlAttribute("deleteExpiredImages")]
		public bool DeleteExpiredImages {
			get { return deleteExpiredImages; }
			set {
				deleteExpiredImages = value;
				FirePropertyChanged("DeleteExpiredImages");
			}
		}

		/// <summary>
		/// Defaults to 14 days.
		/// </summary>
		int daysToHoldImages = 14;

		[XmlAttribute("daysToHoldSavedImages")]
		public int DaysToHoldSavedImages {
			get { return daysToHoldImages; }
			set {
				daysToHoldImages = value;
				FirePropertyChanged("DaysToHoldSavedImages");
			}
		}

		bool deleteImagesCompletely;

		[XmlAttribute("deleteImagesCompletely")]
		public bool DeleteImagesCompletely {
			get { return deleteImagesCompletely; }
			set {
				deleteImagesCompletely = value;
				FirePropertyChanged("DeleteImagesCompletely");
			}
		}

		bool allowToDeleteWithoutConfirm;

		[XmlAttribute("allowToDeleteImagesWithoutConfirm")]
		public bool AllowToDeleteImagesWithoutConfirm {
			get { return allowToDeleteWithoutConfirm; }
			set {
				allowToDeleteWithoutConfirm = value;
				FirePropertyChanged("AllowToDeleteImagesWithoutConfirm");
			}
		}

		/// <summary>
		/// This setter raises no PropertyChanged, unlike the properties around it.
		/// </summary>
		bool shrinkSimilarComments = true;

		[XmlAttribute("shrinkSimilarComments")]
		public bool ShrinkSimilarComments {
			get { return shrinkSimilarComments; }
			set { shrinkSimilarComments = value; }
		}

		/// <summary>
		/// With no name given, the attribute is written as BoostProcessPriority.
		/// </summary>
		[XmlAttribute]
		public bool BoostProcessPriority { get; set; }

		/// <summary>
		/// Copies by serializing to memory and reading back, so only serialized state is carried
		/// and XmlIgnore members come from the constructors. Position must be reset to 0 because
		/// Deserialize reads from the current position.
		/// </summary>
		public Preferences Clone()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
			using (var memory = new MemoryStream())
			{
				serializer.Serialize(memory, this);
				memory.Position = 0;
				return (Preferences)serializer.Deserialize(memory);
			}
		}

		public static bool WriteForbidden;

		/// <summary>
		/// Anchored to the application base directory, unlike boardlist.xml, which is opened
		/// relative to the working directory.
		/// </summary>
		static string PreferenceFilePath
		{
			get { return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "preferences.xml"); }
		}
		
		/// <summary>
		/// 設定をファイルから読み込みます。
		/// </summary>
		/// <returns>読み込んだ設定。</returns>
		public static Preferences Read()
		{
			// Only a missing file is handled here; malformed XML or other I/O errors propagate to
			// the caller.
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
				using (Stream stream = new FileStream(PreferenceFilePath, FileMode.Open))
					return (Preferences)serializer.Deserialize(stream);
			}
			catch (FileNotFoundException)
			{
				return new Preferences();
			}
		}
		
		/// <summary>
		/// 設定をファイルに書き込みます。
		/// </summary>
		/// <returns>成功すれば true、失敗すれば false。</returns>
		public bool Write()
		{
			/* 起動に失敗して、概要が読めなかったときはせめて保持しておく */
			if (WriteForbidden)
				return true;

			XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
			try
			{
				// Serializing into memory first means serialization errors surface before
				// FileMode.Create truncates the existing file.
				using (MemoryStream memory = new MemoryStream())
				{
					serializer.Serialize(memory, this);
					byte[] xml = memory.ToArray();

					using (Stream stream = new FileStream(PreferenceFilePath, FileMode.Create))
						Utility.WriteBytes(stream, xml);
				}

				return true;
			}
			catch
			{
				/* NOTE: 書き込めなかったり、正しく設定が書き出されなかったとしても、
					 元が壊れないことを確実にする */
				return false;
			}
		}
	}
}
