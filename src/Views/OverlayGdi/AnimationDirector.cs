/*
 * Runs the overlay's animation. On construction it uses MEF to collect the LiveDesigner factories
 * in its own assembly, hooks form closing and article exit, and installs a designer for the
 * configured view style. Designer changes run on the animator through InvokeAsync. Incoming
 * messages are first filtered and cleaned in EnqueueMessage, then handed to the current designer
 * by ScheduleMessage. Settings are read from Program.Preferences.OverlayWindow each time, so
 * changes there apply to later messages.
 */
namespace Ixrodor.Frontend.Views.OverlayGdi
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.ComponentModel.Composition.Hosting;
	using System.ComponentModel.Composition.Primitives;
	using System.Drawing;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Forms;
	using Ixrodor.Overlay;
	using Ixrodor.Visualite;

	class AnimationDirector: DisposableImpl
	{
		private readonly OverlayForm form;
		private readonly DataManager manager;
		private readonly OverlayAnimator controller;

		/// <summary>
		/// Filled by ComposeParts in the constructor; CreateNewLiveDesigner expects exactly one
		/// factory per view style.
		/// </summary>
		[ImportMany]
		private LiveDesigners.LiveDesignerFactory[] factories;

		/// <summary>
		/// Replaced only inside SetViewStyle's animator callback; it stays null until that callback
		/// first runs.
		/// </summary>
		private LiveDesigner curdesigner;
		private bool recycle;

		private static Configuration.Settings.OverlayWindow Settings
		{
			get { return Program.Preferences.OverlayWindow; }
		}

		public AnimationDirector(
					DataManager manager, OverlayForm form,
					OverlayAnimator controller
		)
		{
			this.form = form;
			this.manager = manager;
			this.controller = controller;

			var catalog = new AssemblyCatalog( this.GetType().Assembly );
			var container = new CompositionContainer( catalog );
			// Composition must come before SetViewStyle, which reads factories.
			container.ComposeParts( this );

			this.form.FormClosing += new FormClosingEventHandler( OverlayForm_FormClosing );
			// Closes the form when an article is exited, but only when the channel manager does
			// not move on to a new article by itself.
			if ( !this.manager.ChannelManager.AutoImmigrate ) {
				this.manager.ChannelManager.OnExitArticle += this.ChannelManager_OnExitArticle;
			}

			SetViewStyle( AnimationDirector.Settings.ViewStyle );
		}

		/// <summary>
		/// The director owns the data manager and disposes it along with itself.
		/// </summary>
		protected override void DisposeImpl()
		{
			Console.WriteLine( "OverlayController.DisposeImpl" );
			this.manager.Dispose();
		}

		private void OverlayForm_FormClosing( object sender, FormClosingEventArgs e )
		{
			this.manager.ShutdownAsync();
		}

		public float FontSize
		{
			set
			{
				AnimationDirector.Settings.Font.Size = value;
				// The new size goes into the shared settings first; ConfigureDesigner then
				// refreshes the designer's font on the animator thread.
				controller.InvokeAsync( ( c, device ) => ConfigureDesigner( device ) );
			}

			get
			{
				return AnimationDirector.Settings.Font.Size;
			}
		}

		public bool RecycleCanvas
		{
			set
			{
				this.recycle = value;
				// Applied right away to the live designer and, through SetViewStyle, to each
				// designer created later.
				if ( curdesigner != null )
					curdesigner.CacheMessageCanvas = value;
			}

			get { return recycle; }
		}

		public void SetViewStyle( ViewStyle value )
		{
			// The motherlet is read on the calling thread and used later inside the animator
			// callback.
			var motherlet = controller.Motherlet;
			controller.InvokeAsync( ( c, device ) => {
				// The new designer is built before the old one is removed, so a Single failure
				// leaves the old designer in place.
				var designer = CreateNewLiveDesigner( device, value );
				designer.CacheMessageCanvas = this.recycle;

				if ( curdesigner != null ) {
					motherlet.RemoveChild( curdesigner );
					curdesigner.Dispose();
				}

				this.curdesigner = designer;
				ConfigureDesigner( device );

				// Inserted at index 0 of the motherlet's children.
				motherlet.AddChild( 0, curdesigner );
			} );
		}

		private void ConfigureDesigner( Ixrodor.Gfx.Device device )
		{
			// Can be called before SetViewStyle's callback has set a designer, and then does
			// nothing.
			if ( this.curdesigner == null )
				return;

			var font = this.curdesigner.NormalFont;

			this.curdesigner.RefreshFont( device, font );
			this.controller.FrameRate = this.curdesigner.Settings.FrameRate;
			this.controller.SpinSlice = this.curdesigner.Settings.Spinning;
		}

		private void ChannelManager_OnExitArticle( Article article )
		{
			FormUtility.InvokeAsync( this.form, delegate() {
				this.form.Close();
			} );
		}

		private LiveDesigner CreateNewLiveDesigner( Ixrodor.Gfx.Device device, ViewStyle style )
		{
			// Single throws when zero factories, or more than one, match the style.
			return this.factories
					.Where( e => e.ViewStyle == style )
					.Single()
					.Produce( device );
		}

		private void OverlayForm_FrameRateChanged( int value )
		{
			// Negative rates are ignored; curdesigner must already be set.
			if ( value < 0 )
				return;

			this.curdesigner.Settings.FrameRate = value;
		}

		public void ScheduleMessage( Ixrodor.Message msg )
		{
			// Messages arriving after disposal are dropped.
			if ( base.Disposed )
				return;

			var designer = this.curdesigner;
			if ( designer != null ) {
				// The designer receives the lines joined with newlines, alongside the message
				// itself.
				var body = string.Join( Environment.NewLine, msg.Body );
				designer.Receive( msg, body );
			}
		}

		/// <summary>
		/// Called on the scheduler thread as each message is queued, after OverlayForm has marked
		/// own posts and replies to them. Setting message to null drops it. A thread's history,
		/// read when the thread is joined, is dropped once its time to show has passed (timeover),
		/// as the image and text-art visualets also take written comments only. Others' comments
		/// go through the NG filters of the overlay mode; then anchors (when RemoveAnchors is set)
		/// and URLs are taken out of each line, and blank lines dropped (RemoveBlankLines). The
		/// message is dropped when nothing is left, or when more lines than MaxNumberOfLines
		/// remain (such comments, when they are text art, are shown by the AsciiArt visualet).
		/// </summary>
		public void EnqueueMessage( ref Ixrodor.Message message, bool timeover )
		{
			if ( timeover && message.Type.IsFirstRetrieve() ) {
				message = null;
				return;
			}

			if ( !message.MyComment ) {
				Program.Preferences.NgSettings.ProcessMessage( LiveChatMode.Overlay, ref message );
				if ( message == null )
					return;
			}

			var settings = AnimationDirector.Settings;
			IEnumerable<string> lines = message.Body;
			if ( settings.RemoveAnchors )
				lines = lines.Select( StripAnchors );
			lines = lines.Select( StripUrls ).Select( TrimLine );
			if ( settings.RemoveBlankLines )
				lines = lines.Where( IsNotEmpty );

			// Materialised once, so the lazy regex steps run a single time. An empty array also
			// counts as all empty. With MaxNumberOfLines 3, four non-empty lines are dropped. With
			// RemoveBlankLines off, two blank lines are kept by the filter but then dropped as all
			// empty.
			var body = lines.ToArray();
			if ( body.All( IsEmptyLine ) || body.Length > settings.MaxNumberOfLines ) {
				message = null;
				return;
			}
			message.Body = body;
		}

		public void DumpStatus( Dictionary<string, string> status )
		{
			this.manager.ReportStatus( status, SubsystemType.Database );
			this.manager.ReportStatus( status, SubsystemType.LiveChat );
			this.manager.ReportStatus( status, SubsystemType.Core );
		}

		/// <summary>
		/// Matches anchors such as &gt;&gt;12, &gt;&gt;3-5 or &gt;&gt;3-5,8, plus a trailing なら if
		/// present.
		/// </summary>
		private static readonly Regex reAnchor = new Regex( @">>\d+(-\d+)?(,\d+(-\d+)?)*(なら)?", RegexOptions.ExplicitCapture | RegexOptions.Compiled );

		private static string StripAnchors( string line )
		{
			return reAnchor.Replace( line, "" );
		}

		/// <summary>
		/// Matches a 2 to 5 letter scheme, then ://, a host of letters, digits, dots, hyphens or
		/// underscores, and a slash, followed by everything up to the next whitespace. A URL with
		/// no slash after the host is left in place.
		/// </summary>
		private static readonly Regex reUrl = new Regex( @"[a-z]{2,5}://[-_a-z0-9\.]+/\S*", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant );

		private static string StripUrls( string line )
		{
			return reUrl.Replace( line, "" );
		}

		private static string TrimLine( string line )
		{
			return line.Trim();
		}

		private static bool IsNotEmpty( string line )
		{
			return line.Length > 0;
		}

		private static bool IsEmpty( string line )
		{
			return line.Length == 0;
		}

		private static bool IsEmptyLine( string line )
		{
			return line.Length == 0;
		}
	}
}
