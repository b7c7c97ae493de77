/*
 * Frame that keeps its text at a fixed rectangle for FlowStyle.PassingTime seconds, timed with the
 * performance counter. GetProgress reports the elapsed fraction, and GetLocation returns an empty
 * rectangle once the time is up.
 */
using System.Drawing;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	class BubbleFrame : DynamicFrame
	{
		readonly Rectangle rc;
		readonly string text;
		readonly long startTime;
		readonly long endTime;
		public BubbleFrame( DynamicCanvas canvas, Rectangle rc, string text )
			: base( canvas )
		{
			this.rc = rc;
			this.text = text;
			// Both times start at now, and endTime is then pushed out by PassingTime seconds in
			// counter ticks. Example: frequency 10,000,000 and PassingTime 5 give a span of
			// 50,000,000.
			this.startTime = this.endTime = Kernel32.QueryPerformanceCounter();
			long span = (long) (Kernel32.PerformanceFrequency * Program.Preferences.OverlayWindow.FlowStyle.PassingTime);
			this.endTime += span;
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
			// Clamped to 0..1. If PassingTime is 0, the two times are equal and the division is by zero.
			double elapse = (double) (time - this.startTime) / (this.endTime - this.startTime);
			if ( elapse < 0 )
				return 0;
			if ( elapse > 1 )
				return 1;
			return elapse;
		}
		public override Rectangle GetLocation( long time )
		{
			// The end time is exclusive: at endTime the frame already reports Rectangle.Empty.
			if ( time >= this.endTime )
				return Rectangle.Empty;

			return this.rc;
		}
	}
}
