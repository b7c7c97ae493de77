/*
 * Settings for the overlay live window, written to XML by XmlSerializer. They cover font and edge
 * colors, transparency, image and text-art timing, the text clean-up options used when messages
 * are queued, GDI+ rendering modes, and one settings object per view style. Some setters raise
 * change notifications for bound views, and GetStyleSettings maps a ViewStyle to its style
 * settings.
 */
namespace Ixrodor.Frontend.Configuration.Settings
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Xml.Serialization;

	public class OverlayWindow : LiveWindow
	{
		/// <summary>
		/// Settings for the posting window, nested here so they serialize under the posting
		/// element.
		/// </summary>
		public class PostingWindowConfig
		{
			[XmlAttribute( "autoCollapse" )]
			public bool AutoCollapse = false;
			[XmlElement( "position" )]
			public PositionSettings Position = new PositionSettings();
		}

		/// <summary>
		/// Opacity treats this as a fraction of 1, while BubbleMessage divides Transparency by 100.
		/// </summary>
		private float transparency = 0;
		private bool drawCommentDelay;
		private bool showImage;

		[XmlElement( "posting" )]
		public PostingWindowConfig PostingWindow = new PostingWindowConfig();

		[XmlElement( "imageView" )]
		public ImageViewSettings ImageView = new ImageViewSettings();

		private bool alwaysOnTop = true;
		private bool colorful = true;
		private bool fontedged = true;
		private float fontedgeoffset = 4.54f;
		private int minImageViewTime = 2;
		private int maxImageViewTime = 6;
		private int imageTransparencyPeak = 10;
		private int imageTransparencyStable = 60;
		private bool removeAnchors = true;
		private bool removeBlankLines = true;
		private int maxNumberOfLines = 3;
		private bool showAsciiArt = true;
		private int timeToShowAsciiArt = 4;
		private int limitOfQueuedAsciiArt = 5;
		/// <summary>
		/// Colors are kept as raw uint ARGB values so they serialize as attributes; FontColor and
		/// FontEdgeColor convert them to and from Color.
		/// </summary>
		[XmlAttribute]
		public uint fontcolor = 0xffff8070u;
		[XmlAttribute]
		public uint fontedgecolor = 0xff000000u;
		[XmlElement( "font" )]
		public FontSettings Font = new FontSettings( "ＭＳ Ｐゴシック", 36.0f, FontStyle.Bold );
		[XmlElement( "imageAlignment" )]
		public AlignmentSetting ImageAlignment = new AlignmentSetting();
		[XmlElement( "asciiArtAlignment" )]
		public AlignmentSetting AsciiArtAlignment = new AlignmentSetting();
		[XmlAttribute( "viewstyle" )]
		public ViewStyle ViewStyle = ViewStyle.Nico;
		[XmlAttribute( "constraintlevel" )]
		public ConstraintLevel ConstraintLevel = ConstraintLevel.Liminary;
		[XmlElement( "nicostyle" )]
		public LiveStyles.NicoStyleSettings NicoStyle = new LiveStyles.NicoStyleSettings();
		[XmlElement( "flowstyle" )]
		public LiveStyles.FlowStyleSettings FlowStyle = new LiveStyles.FlowStyleSettings();

		private TextRenderingHint textRenderingHint = TextRenderingHint.AntiAlias;
		private SmoothingMode smoothingMode = SmoothingMode.HighQuality;
		private PixelOffsetMode pixelOffsetMode = PixelOffsetMode.HighQuality;

		/// <summary>
		/// These auto-properties get their defaults here, and XmlSerializer calls this constructor
		/// before reading, so elements missing from the XML keep these values.
		/// </summary>
		public OverlayWindow()
		{
			this.AsciiArtBackgroundEnabled = true;
			this.AsciiArtBackgroundAlpha = 30;
		}

		[XmlIgnore]
		public Color FontColor
		{
			// The cast keeps the bit pattern, so an alpha byte with its top bit set becomes a
			// negative int and comes back as the same color.
			get { return Color.FromArgb( (int) this.fontcolor ); }
			set
			{
				this.fontcolor = (uint) value.ToArgb();
				this.FirePropertyChanged( "FontColor" );
			}
		}

		/// <summary>
		/// Properties without Xml attributes, like this one, serialize as elements named after the
		/// property. Setters that do not call FirePropertyChanged do not notify bound views when
		/// changed in code.
		/// </summary>
		public bool AlwaysOnTop
		{
			get
			{
				return this.alwaysOnTop;
			}
			set
			{
				this.alwaysOnTop = value;
			}
		}

		[XmlAttribute( "colorful" )]
		public bool Colorful
		{
			get
			{
				return this.colorful;
			}
			set
			{
				this.colorful = value;
			}
		}

		[XmlAttribute( "fontedged" )]
		public bool FontEdged
		{
			get
			{
				return this.fontedged;
			}
			set
			{
				this.fontedged = value;
				this.FirePropertyChanged( "FontEdged" );
			}
		}

		[XmlIgnore]
		public Color FontEdgeColor
		{
			get { return Color.FromArgb( (int) this.fontedgecolor ); }
			set
			{
				this.fontedgecolor = (uint) value.ToArgb();
				this.FirePropertyChanged( "FontEdgeColor" );
			}
		}

		[XmlAttribute( "fontedgeoffset" )]
		public float FontEdgeOffset
		{
			get
			{
				return this.fontedgeoffset;
			}
			set
			{
				this.fontedgeoffset = value;
			}
		}

		[XmlAttribute( "transparency" )]
		public float Transparency
		{
			get
			{
				return this.transparency;
			}
			set
			{
				this.transparency = value;
			}
		}

		[XmlIgnore]
		public double Opacity
		{
			// With transparency 0.3 this gives 0.7.
			get { return 1.0 - this.transparency; }
		}

		public int MinImageViewTime
		{
			get
			{
				return this.minImageViewTime;
			}
			set
			{
				this.minImageViewTime = value;
				this.FirePropertyChanged( "MinImageViewTime" );
			}
		}

		public int MaxImageViewTime
		{
			get
			{
				return this.maxImageViewTime;
			}
			set
			{
				this.maxImageViewTime = value;
				this.FirePropertyChanged( "MaxImageViewTime" );
			}
		}

		public bool UseFloatingImageView { get; set; }

		public int ImageTransparencyPeak
		{
			get
			{
				return this.imageTransparencyPeak;
			}
			set
			{
				this.imageTransparencyPeak = value;
				this.FirePropertyChanged( "ImageTransparencyPeak" );
			}
		}

		public int ImageTransparencyStable
		{
			get
			{
				return this.imageTransparencyStable;
			}
			set
			{
				this.imageTransparencyStable = value;
				this.FirePropertyChanged( "ImageTransparencyStable" );
			}
		}

		public bool DrawCommentDelay
		{
			get
			{
				return this.drawCommentDelay;
			}
			set
			{
				this.drawCommentDelay = value;
			}
		}

		public bool RemoveAnchors
		{
			get { return this.removeAnchors; }
			set { this.removeAnchors = value; }
		}

		public bool RemoveBlankLines
		{
			get { return this.removeBlankLines; }
			set { this.removeBlankLines = value; }
		}

		/// <summary>
		/// EnqueueMessage drops any comment with more lines than this after clean-up.
		/// </summary>
		public int MaxNumberOfLines
		{
			get { return this.maxNumberOfLines; }
			set { this.maxNumberOfLines = value; }
		}

		public bool ShowImage
		{
			get
			{
				return this.showImage;
			}
			set
			{
				this.showImage = value;
				this.FirePropertyChanged( "ShowImage" );
			}
		}

		public bool ShowAsciiArt
		{
			get
			{
				return this.showAsciiArt;
			}
			set
			{
				this.showAsciiArt = value;
				this.FirePropertyChanged( "ShowAsciiArt" );
			}
		}

		public int TimeToShowAsciiArt
		{
			get
			{
				return this.timeToShowAsciiArt;
			}
			set
			{
				this.timeToShowAsciiArt = value;
			}
		}

		public int LimitOfQueuedAsciiArt
		{
			get
			{
				return this.limitOfQueuedAsciiArt;
			}
			set
			{
				this.limitOfQueuedAsciiArt = value;
			}
		}

		public bool HideControlBoxWhenCursorFarAway { get; set; }

		[XmlElement( "asciiArtBlackGlyph" )]
		public bool AsciiArtBlackGlyph { get; set; }

		[XmlElement( "asciiArtBgEnabled" )]
		public bool AsciiArtBackgroundEnabled { get; set; }

		[XmlElement( "asciiArtBgAlpha" )]
		public int AsciiArtBackgroundAlpha { get; set; }

		/// <summary>
		/// Builds a new array on every read, so callers cannot change the list of choices offered
		/// for selection.
		/// </summary>
		public TextRenderingHint[] TextRenderingHints
		{
			get
			{
				return new TextRenderingHint[]{
						TextRenderingHint.AntiAlias,
						TextRenderingHint.AntiAliasGridFit,
						TextRenderingHint.ClearTypeGridFit,
						TextRenderingHint.SingleBitPerPixel,
						TextRenderingHint.SingleBitPerPixelGridFit,
						TextRenderingHint.SystemDefault,
				};
			}
		}

		public TextRenderingHint TextRenderingHint
		{
			get { return this.textRenderingHint; }
			set { this.textRenderingHint = value; }
		}

		/// <summary>
		/// The choices offered for RenderingSmoothingMode; a new array is built on each read.
		/// </summary>
		public SmoothingMode[] SmoothingModes
		{
			get
			{
				return new SmoothingMode[]{
					SmoothingMode.Default,
					SmoothingMode.AntiAlias,
					SmoothingMode.HighQuality,
					SmoothingMode.HighSpeed,
					SmoothingMode.None,
					SmoothingMode.Invalid,
				};
			}
		}

		public SmoothingMode RenderingSmoothingMode
		{
			get { return this.smoothingMode; }
			set { this.smoothingMode = value; }
		}

		/// <summary>
		/// The choices offered for RenderingPixelOffsetMode; a new array is built on each read.
		/// </summary>
		public PixelOffsetMode[] PixelOffsetModes
		{
			get
			{
				return new PixelOffsetMode[] {
					PixelOffsetMode.Default,
					PixelOffsetMode.HighQuality,
					PixelOffsetMode.HighSpeed,
					PixelOffsetMode.Half,
					PixelOffsetMode.None,
					PixelOffsetMode.Invalid,
				};
			}
		}

		public PixelOffsetMode RenderingPixelOffsetMode
		{
			get { return this.pixelOffsetMode; }
			set { this.pixelOffsetMode = value; }
		}

		[XmlAttribute( "showAllComments" )]
		public bool ShowAllComments { get; set; }

		[XmlAttribute( "showArticles" )]
		public bool ShowMonitoringArticles { get; set; }

		[XmlAttribute( "blinkOnSwitch" )]
		public bool BlinkOnSwitchingArticle { get; set; }

		/// <summary>
		/// Bubble returns FlowStyle. The obsolete Flow and Map share the value 2, so they land
		/// there too, and any other value, such as 0, throws ArgumentException.
		/// </summary>
		public Ixrodor.Frontend.Configuration.Settings.LiveStyles.LiveStyleSettings GetStyleSettings( ViewStyle style )
		{
			switch ( style ) {
			case ViewStyle.Nico: return this.NicoStyle;
			case ViewStyle.Bubble: return this.FlowStyle;
			default: throw new ArgumentException();
			}
		}
	}
}
