/*
 * WPF overlay window behind ILiveWindow. Each message delivered by the scheduler is rendered into
 * a frozen bitmap of white text with a black outline. Dispatcher.Invoke then adds the bitmap as a
 * canvas that scrolls right to left over 15 seconds in one of six rows. count tracks messages in
 * flight and caps them. Closing shuts the manager down and raises WinForms-style closing and
 * closed events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using Ixrodor.Win32;
using Ixrodor;
using System.Windows.Media.TextFormatting;
using System.Globalization;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Forms;

namespace Ixrodor.Frontend.Views.OverlayWpf
{
	/// <summary>
	/// OverlayWnd.xaml の相互作用ロジック
	/// </summary>
	public partial class OverlayWnd
		: Window
		, ILiveWindow
	{
		readonly DataManager manager;
		readonly DataScheduler scheduler;
		public OverlayWnd( DataManager manager )
		{
			this.manager = manager;
			this.scheduler = new DataScheduler( this.manager );

			this.InitializeComponent();

			scheduler.ScheduleAllComments = Program.Preferences.OverlayWindow.ShowAllComments;
			scheduler.OnSchedule += scheduler_OnSchedule;

			this.scheduler.Start();

			// Raises the priority of the thread running this constructor.
			System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Highest;
		}
		#region ILiveWindow members.
		public System.Windows.Forms.IWin32Window LiveForm { get { return null; } }
		public DataManager DataManager { get { return manager; } }
		public DataScheduler DataScheduler { get { return scheduler; } }
		public string Text { get { return this.Title; } set { this.Title = value; } }
		/// <summary>
		/// The events are stored in private delegates and raised from Window_Closing and
		/// Window_Closed with CloseReason.UserClosing.
		/// </summary>
		event FormClosingEventHandler formClosing; public event FormClosingEventHandler FormClosing { add { formClosing += value; } remove { formClosing -= value; } }
		event FormClosedEventHandler formClosed; public event FormClosedEventHandler FormClosed { add { formClosed += value; } remove { formClosed -= value; } }
		void ILiveWindow.Show() { this.Show(); }
		void ILiveWindow.Hide() { this.Hide(); }
		void ILiveWindow.Close() { this.Close(); }
		#endregion
		#region UI events.
		void Window_Loaded( object sender, RoutedEventArgs e )
		{
			IntPtr hndl = new WindowInteropHelper( this ).Handle;
			DwmStatusForm frm = new DwmStatusForm( IntPtr.Zero );
			frm.Show( NativeWindow.FromHandle( hndl ) );
		}
		void Window_Closing( object sender, CancelEventArgs e )
		{
			// Shutdown only starts here; Window_Closed waits for it before disposing the scheduler
			// and then the manager.
			this.manager.ShutdownAsync();
			// The main window takes a live window off its list when it closes.
			var closing = this.formClosing;
			if ( closing != null )
				closing( this, new FormClosingEventArgs( CloseReason.UserClosing, false ) );
		}

		void Window_Closed( object sender, EventArgs e )
		{
			var closed = this.formClosed;
			if ( closed != null )
				closed( this, new FormClosedEventArgs( CloseReason.UserClosing ) );
			manager.WaitForShutdown();

			scheduler.Dispose();
			manager.Dispose();
		}
		#endregion

		int count = 0;
		void scheduler_OnSchedule( Message msg )
		{
			// Above 40 messages in flight, new messages are dropped.
			if ( count > 40 )
				return;

			string text = string.Join( string.Empty, msg.Body );

			FormattedText ftext = new FormattedText( text,
				CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
				new Typeface( SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal ), 48.00, Brushes.Black );

			Geometry geo = ftext.BuildGeometry( new Point( 0, 0 ) );
			geo.Freeze();

			// The 2 extra pixels leave room for the outline pen. Example: width 120.3 gives a
			// ceiling of 123.
			var imageWidth = (int) Math.Ceiling( ftext.WidthIncludingTrailingWhitespace + 2 );
			var imageHeight = (int) Math.Ceiling( ftext.Height + 2 );

			DrawingVisual visual = new DrawingVisual();
			DrawingContext c = visual.RenderOpen();

			// The black 2-pixel stroke is drawn first, then the white fill over it, so only the
			// outer edge stays black.
			c.DrawGeometry( Brushes.Black, new Pen( Brushes.Black, 2 ), geo );
			c.DrawGeometry( Brushes.White, new Pen( Brushes.White, 0 ), geo );
			c.Close();

			RenderTargetBitmap renderedImage = new RenderTargetBitmap(
				imageWidth, imageHeight, 0, 0, PixelFormats.Pbgra32 );
			renderedImage.Render( visual );
			// Freezing makes the bitmap usable on the dispatcher thread; Invoke blocks until
			// AddFloatingMessage has run.
			renderedImage.Freeze();

			this.Dispatcher.Invoke( (MessageHandler) delegate
			{
				AddFloatingMessage( text, renderedImage );
			}, DispatcherPriority.Normal );
		}
		void AddFloatingMessage( string str, RenderTargetBitmap renderedImage )
		{
			// Layout uses a fixed 1600x400 area, so each of the six rows is about 66.67 high.
			var client = new Rect( 0, 0, 1600, 400 );
			double height = client.Height / 6;

			OutlinedText outline = new OutlinedText();
			outline.renderedImage = renderedImage;
			outline.Width = renderedImage.Width;
			outline.Height = renderedImage.Height;

			Canvas cv = new Canvas();
			cv.Children.Add( outline );
			// The text sits one row height in from the canvas's left edge.
			Canvas.SetLeft( outline, height );
			this.main.Children.Add( cv );
			outline.UpdateLayout();

			// Centres the text in the row, then shifts it down by a twentieth of its height.
			Canvas.SetTop( outline, (height - outline.Height) / 2 + outline.Height / 20 );

			cv.Height = height;
			cv.Width = height + outline.Width;
			cv.UpdateLayout();

			// Example: count 7 uses row 1, at top 66.67.
			Canvas.SetTop( cv, height * (count % 6) );

			DoubleAnimation ani = new DoubleAnimation
			{
				From = client.Right,
				To = client.Left - (outline.Width + height),
				Duration = TimeSpan.FromSeconds( 15 ),
			};
			Timeline.SetDesiredFrameRate( ani, 60 );
			// Completion removes the canvas and frees its slot in count.
			ani.Completed += delegate
			{
				cv.Children.Remove( outline );
				this.main.Children.Remove( cv );
				Interlocked.Decrement( ref count );
			};
			cv.BeginAnimation( Canvas.LeftProperty, ani );
			// count is incremented only after the animation starts.
			Interlocked.Increment( ref count );
		}

	}
}
