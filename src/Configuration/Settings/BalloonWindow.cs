/*
 * Settings for the balloon-style live window: its size, colors, popup time, transparency and
 * screen corner. The XML attributes give the serialized form, and Position drives four bool views
 * that UI bindings can check and set like radio buttons.
 */
namespace Ixrodor.Frontend.Configuration.Settings
{
	using System.Drawing;
	using System.Xml.Serialization;
	using MISAZO.Utility;
	using System.Windows;

	public enum BalloonPosition
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

	public class BalloonWindow: NotifyPropertyChangedImpl
	{
		[XmlElement( "browser" )]
		public BrowserSettings Browser = new BrowserSettings();
		/// <summary>
		/// Colors are stored as plain ints from ToRgb so XmlSerializer can write them as
		/// attributes.
		/// </summary>
		[XmlAttribute( "borderColor" )]
		public int BorderColor = Color.Orange.ToRgb();
		[XmlAttribute( "backgroundColor" )]
		public int BackgroundColor = Color.Ivory.ToRgb();
		[XmlAttribute( "newArrivalColor" )]
		public int NewArrivalColor = Color.LemonChiffon.ToRgb();

		/// <summary>
		/// Read as a percentage by Opacity, so 0 means fully opaque.
		/// </summary>
		private double transparency = 0;
		private int popupTime = 12;
		private BalloonPosition position = BalloonPosition.BottomRight;

		/// <summary>
		/// XmlSerializer runs this parameterless constructor before reading, so any attribute
		/// missing from the XML keeps these defaults.
		/// </summary>
		public BalloonWindow()
		{
			this.WindowWidth = 480;
			this.WindowHeight = 360;
			this.AlwaysInFront = true;
		}

		[XmlAttribute( "windowWidth" )]
		public int WindowWidth { get; set; }

		[XmlAttribute( "windowHeight" )]
		public int WindowHeight { get; set; }

		[XmlAttribute( "alwaysInFront" )]
		public bool AlwaysInFront { get; set; }

		/// <summary>
		/// Has no Xml attribute, so XmlSerializer writes it as a child element named PopupTime.
		/// </summary>
		public int PopupTime
		{
			get
			{
				return this.popupTime;
			}
			set
			{
				this.popupTime = value;
			}
		}

		public double Transparency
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
			// Reads the balloon settings held in Program.Preferences and treats Transparency as a
			// percent: 25 gives 1.0 - 0.25 = 0.75.
			get { return 1.0 - Program.Preferences.BalloonWindow.Transparency / 100.0; }
		}

		public BalloonPosition Position
		{
			get { return position; }
			set
			{
				this.position = value;
				this.FirePropertyChanged( "Position" );

				// The four corner flags are derived from position, so each one is notified
				// whenever position changes.
				this.FirePropertyChanged( "OnTopLeft" );
				this.FirePropertyChanged( "OnTopRight" );
				this.FirePropertyChanged( "OnBottomLeft" );
				this.FirePropertyChanged( "OnBottomRight" );
			}
		}

		[XmlIgnore]
		public bool OnTopLeft
		{
			get { return position == BalloonPosition.TopLeft; }
			set
			{
				// Setting a flag to false is ignored; only the flag set to true picks the corner,
				// as happens when one of a group of radio buttons is checked.
				if ( !value )
					return;
				this.Position = BalloonPosition.TopLeft;
			}
		}

		[XmlIgnore]
		public bool OnTopRight
		{
			get { return position == BalloonPosition.TopRight; }
			set
			{
				if ( !value )
					return;
				this.Position = BalloonPosition.TopRight;
			}
		}

		[XmlIgnore]
		public bool OnBottomLeft
		{
			get { return position == BalloonPosition.BottomLeft; }
			set
			{
				if ( !value )
					return;
				this.Position = BalloonPosition.BottomLeft;
			}
		}

		[XmlIgnore]
		public bool OnBottomRight
		{
			get { return position == BalloonPosition.BottomRight; }
			set
			{
				if ( !value )
					return;
				this.Position = BalloonPosition.BottomRight;
			}
		}
	}
}
