using System.Drawing;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	/// <summary>
	/// Shows a comment at a fixed rectangle for PassingTime seconds, measured in
	/// performance-counter ticks.
	/// </summary>
	class BubbleFrame : DynamicFrame
	{
		readonly Rectangle rc;
		readonly string text;
		readonly long t0;
		readonly long t1;
		public BubbleFrame( DynamicCanvas canvas, Rectangle rc, string text )
			: base( canvas )
		{
			this.rc = rc;
			this.text = text;
			this.t0 = this.t1 = Kernel32.QueryPerformanceCounter();
			long span = (long) (Kernel32.PerformanceFrequency * Program.Preferences.OverlayWindow.FlowStyle.PassingTime);
			this.t1 += span;
		}
		public override string ToString()
		{
			return this.text;
		}
		public override Size MaxSize
		{
			get { return this.rc.Size; }
		}
		public double GetProgress( long time )
		{
			// Clamped to 0..1. If PassingTime is 0, t1 equals t0 and the division is by zero.
			double elapse = (double) (time - this.t0) / (this.t1 - this.t0);
			if ( elapse < 0 )
				return 0;
			if ( elapse > 1 )
				return 1;
			return elapse;
		}
		public override Rectangle GetLocation( long time )
		{
			// An empty rectangle signals that the bubble's display time has ended.
			if ( time >= this.t1 )
				return Rectangle.Empty;

			return this.rc;
		}
	}
}
