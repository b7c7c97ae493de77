/*
 * Holds overlay animation settings that XmlSerializer reads and writes as XML attributes, plus a
 * frame interval in milliseconds derived from the frame rate. The Nico variant adds a speed cap
 * and a multiline flag on top of the shared fields.
 */
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings.LiveStyles
{
	public class LiveStyleSettings
	{
		private bool vsync;
		private int frameRate = 30;
		private int spinning = 3;
		private double passingTime = 8.0;
		private int distance = 12;

		[XmlAttribute("vsync")]
		public bool Vsync
		{
			get { return this.vsync; }
			set { this.vsync = value; }
		}

		[XmlAttribute("doublebuffer")]
		public bool DoubleBuffering { get; set; }

		[XmlAttribute("recyclebuffer")]
		public bool RecycleBuffer { get; set; }

		[XmlAttribute("framerate")]
		public int FrameRate
		{
			get
			{
				return this.frameRate;
			}
			set
			{
				// A frame rate of 0 turns vsync on and stores 60 instead. Once the setter has run
				// with 0, the getter still returns 60, not 0.
				if (value == 0) {
					this.vsync = true;
					this.frameRate = 60;
				}
				else {
					this.frameRate = value;
				}
			}
		}

		[XmlAttribute("spinning")]
		public int Spinning
		{
			get { return this.spinning; }
			set { this.spinning = value; }
		}

		[XmlAttribute("passingtime")]
		public double PassingTime
		{
			get { return this.passingTime; }
			set { this.passingTime = value; }
		}

		[XmlAttribute("distance")]
		public int Distance
		{
			get { return this.distance; }
			set { this.distance = value; }
		}

		[XmlIgnore]
		public int FrameInterval
		{
			get {
				if (this.FrameRate == 0) {
					return 0;
				}
				// Integer division gives whole milliseconds per frame: 30 gives 33 and 60 gives
				// 16.
				return (1000 / this.FrameRate);
			}
		}
	}

	public class NicoStyleSettings : LiveStyleSettings
	{
		private bool multiline = false;

		[XmlAttribute("maxspeed")]
		public double MaxSpeed
		{
			get { return this.maxSpeed; }
			set { this.maxSpeed = value; }
		}

		public bool MultiLine
		{
			get { return this.multiline; }
			set { this.multiline = value; }
		}

		private double maxSpeed = 10.0;
	}
}
