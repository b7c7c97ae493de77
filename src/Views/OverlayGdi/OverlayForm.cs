/*
 * Runs a layered overlay window that links a DataManager to a DataScheduler, a PostingManager, an
 * AnimationDirector, an OverlayAnimator and an OverlayTracker. Messages flow from the scheduler's
 * OnEnqueue and OnSchedule events through this form, which marks them against the PostingManager's
 * own posts, and then on to the director. The context menu handlers write choices into the overlay
 * preferences or into the active StyleSettings. Many of them also push the value to the animator
 * or director at once, so it takes effect without a restart. On FormClosed the form disposes the
 * scheduler, director, animator and tracker.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixrodor.Frontend.Views.OverlayGdi.Visualets;
using Ixrodor.Visualite;
using Ixrodor.Frontend.Configuration.Settings;
using Ixrodor.Frontend.Configuration.Settings.LiveStyles;
using Ixrodor.Overlay;
using System.Text;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend;
using Ixrodor.Frontend.Views;
using Ixrodor.Frontend.Views.Affiliate;
using Ixrodor.Win32;
using Ixrodor.Gfx;
using System.Linq;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Ixrodor.Frontend.Views.OverlayGdi {
	public partial class OverlayForm
	 : LayeredForm, ILiveWindow {
		private readonly DataManager					manager;
		private readonly DataScheduler				scheduler;
		private readonly PostingManager				postManager;
		private readonly OverlayTracker				tracker;
		private readonly OverlayAnimator				animator;
		
		private readonly AnimationDirector			director;
		
		/// <summary>
		/// Points at either the Nico or the Flow style block of the preferences. Only the ViewStyle
		/// setter assigns it, so it stays null until that setter has run with Nico or Bubble.
		/// </summary>
		private LiveStyleSettings							StyleSettings;
		
		/// <summary>
		/// Reads Program.Preferences on each access rather than caching it, so every handler sees
		/// the current preferences object.
		/// </summary>
		private static OverlayWindow Settings{get{return Program.Preferences.OverlayWindow;}}
		
		public OverlayForm(DataManager manager, Visualet motherlet)
		 : base(motherlet) { this.manager=manager;
			this.scheduler=new DataScheduler(this.manager);
			// The scheduler and post manager are created before InitializeComponent, so they exist
			// before any designer-wired handler can run.
			this.postManager=new PostingManager(this.manager.ChannelManager, scheduler);
			
			InitializeComponent();
			
		// FontSizeList is a comma-separated list of point sizes. If it is missing or empty, the
		// built-in list is used. Each entry is trimmed and blank entries are skipped, so "8,,10 "
		// yields two items, "8 pt" and "10 pt".
		string fontsizestr=System.Configuration.ConfigurationManager.AppSettings["FontSizeList"];
		if(fontsizestr==null || fontsizestr.Length==0)
			fontsizestr="8,10,12,14,16,18,24,28,32,36,40,44,48,56,64,72,80";
		foreach(string fontsize in fontsizestr.Split(',')) {
			string sfsize=fontsize.Trim();
			if(sfsize.Length==0)
				continue;
			
			ToolStripMenuItem menu=new ToolStripMenuItem(sfsize+" pt");
			menu.Click+=new EventHandler(ChangeFontSizeMenuItem_Click);
			menu.Tag=sfsize;
			// A text comparison, so a size of 12 checks the "12" item, while a fractional size
			// such as 10.5 matches only an entry written exactly "10.5".
			if(Settings.Font.Size.ToString()==sfsize)
				menu.Checked=true;
			
			ChangeFontSizeMenuItem.DropDownItems.Add(menu);
		}
			
			//デバッグ用クエリ
			this.manager.RegisterQueryHandler("UI/LIVEMODE", (m, objectType, templateName, parameters)
				=> String.Concat(
					"mode=", LiveChatMode.Overlay.ToString(),
					"; dx=", Program.Preferences.EnableDirectX,
					"; dwmc=", Program.Preferences.AeroCompositionEnabled,
					"; vsync=", animator.Vsync,
					"; alpha=", animator.AlphaBlendingEnabled,
					"; dblbuf=", animator.DoubleBuffered,
					"; wndw=", this.CachedBounds.Width,
					"; wndh=", this.CachedBounds.Height
				));
			
			// Copies the saved show-all setting into the scheduler before it starts.
			// ShowAllCommentMenu_Click keeps the two in step afterwards.
			this.scheduler.ScheduleAllComments
				=Program.Preferences.OverlayWindow.ShowAllComments;
			this.scheduler.OnEnqueue+=scheduler_OnEnqueue;
			this.scheduler.OnSchedule+=scheduler_OnSchedule;
			
			var gfx=Program.Preferences.CreateProperGfxDevice();
			this.animator=new OverlayAnimator(this, gfx, motherlet);
			// The director needs the animator, and the ViewStyle setter calls
			// director.SetViewStyle, so this must come before the assignment to ViewStyle below.
			this.director=new AnimationDirector(this.manager, this, animator);
			
			this.tracker=new OverlayTracker(this);
			this.tracker.Attached+=tracker_Attached;
			
			// This setter assigns StyleSettings, which the lines from here to scheduler.Start
			// read. It must stay ahead of them.
			this.ViewStyle=Settings.ViewStyle;
			// The setter touches both tracker and animator, so both must already exist here.
			AlwaysOnTop=Settings.AlwaysOnTop;
			
			
			animator.Vsync=StyleSettings.Vsync;
			animator.DoubleBuffered=StyleSettings.DoubleBuffering;
			animator.AlphaBlendingEnabled=!Program.Preferences.DisableAeroComposition;
			
			director.RecycleCanvas=StyleSettings.RecycleBuffer;
			
			// Started last, so its events find the director, animator and tracker in place.
			scheduler.Start();
		}
		
		private void OverlayForm_Load(object sender, EventArgs e) {
			// GetProperBounds receives the form's current bounds along with the saved position and
			// returns the bounds that are applied.
			this.DesktopBounds=Settings.Position.GetProperBounds(DesktopBounds);
			AlwaysTopMostMenuItem.Checked=Settings.AlwaysOnTop;
			ShowImageMenuItem.Checked=Program.Preferences.OverlayWindow.ShowImage;
			ShowAsciiArtMenuItem.Checked=Program.Preferences.OverlayWindow.ShowAsciiArt;
			ShowDelayTimeMenu.Checked=Program.Preferences.OverlayWindow.DrawCommentDelay;
			ShowAllCommentMenu.Checked=Program.Preferences.OverlayWindow.ShowAllComments;
			ShowMonitoringArticlesMenu.Checked=Program.Preferences.OverlayWindow.ShowMonitoringArticles;
			menuHideControlBoxWhenCursorFarAway.Checked=Program.Preferences.OverlayWindow.HideControlBoxWhenCursorFarAway;
			menuFramerateVsync.Checked=StyleSettings.Vsync;
			menuRecycleBuffer.Checked=StyleSettings.RecycleBuffer;
			menuDoubleBuffering.Checked=StyleSettings.DoubleBuffering;
		}
		
		/// <summary>
		/// The tracker is switched off first. Bounds are saved only in the Normal state, so
		/// minimized or maximized geometry is never stored as the window position.
		/// </summary>
		private void OverlayForm_FormClosing(object sender, FormClosingEventArgs e) {
			tracker.Enabled=false;
			if(this.WindowState==FormWindowState.Normal)
				Settings.Position.Bounds=this.DesktopBounds;
		}
		
		public IWin32Window LiveForm{get{return this;}}
		
		public DataManager DataManager{get{return manager;}}
		public DataScheduler DataScheduler{get{return scheduler;}}
		
		/// <summary>
		/// The getter reports tracker.Enabled, not the saved preference. The setter updates the
		/// preference, the tracker and the Motherlet's flag together.
		/// </summary>
		public bool AlwaysOnTop{get{return tracker.Enabled;}set{
			Settings.AlwaysOnTop=value; tracker.Enabled=value; ((Motherlet)animator.Motherlet).AlwaysOnTop=value;}}
		
		// ControlBox の印は Motherlet の HasFocus を見る
		protected override void OnActivated(EventArgs e){base.OnActivated(e); ((Motherlet)animator.Motherlet).HasFocus=true;}
		protected override void OnDeactivate(EventArgs e){base.OnDeactivate(e); ((Motherlet)animator.Motherlet).HasFocus=false;}
		
		/// <summary>
		/// Values other than Nico and Bubble return early, leaving StyleSettings, the preference
		/// and the director unchanged.
		/// </summary>
		public ViewStyle ViewStyle{get{return Settings.ViewStyle;}set{
			switch(value) {
				case ViewStyle.Nico:
					StyleSettings=Settings.NicoStyle;
					break;
				case ViewStyle.Bubble:
					StyleSettings=Settings.FlowStyle;
					break;
				default:
					return;
			}
			Settings.ViewStyle=value;
			director.SetViewStyle(value);
		}}
		
		/// <summary>
		/// オーバーレイウインドウに追加のレイアウト用ビジュアルを装着させます。
		/// </summary>
		private void tracker_Attached(OverlayTracker tracker) {
			Visualet motherlet=animator.Motherlet;
			// Adds one AttachNotify per edge to the Motherlet, each queued with the same first
			// argument, 2.
			motherlet.EnqueueChild(2, new AttachNotify(AnchorStyles.Left));
			motherlet.EnqueueChild(2, new AttachNotify(AnchorStyles.Right));
			motherlet.EnqueueChild(2, new AttachNotify(AnchorStyles.Top));
			motherlet.EnqueueChild(2, new AttachNotify(AnchorStyles.Bottom));
		}
		
		#region メニューアクション
		private void menuClose_Click(object sender, EventArgs e) {
			Hide();
			Close();
		}
		
		/// <summary>
		/// A tag starting with "+" or "-" is added to the current size, and any other tag replaces
		/// it. For example, size 12 with tag "+4" gives 16. int.Parse requires whole numbers.
		/// Results outside 4 to 128 are ignored, and the new size goes only to the director.
		/// </summary>
		private void ChangeFontSizeMenuItem_Click(object sender, EventArgs e) {
			string sfs=((ToolStripMenuItem)sender).Tag.ToString();
			float fs=Settings.Font.Size;
			if(sfs.StartsWith("+") || sfs.StartsWith("-"))
				fs+=int.Parse(sfs);
			else
				fs=int.Parse(sfs);
			if(fs<4f || fs>128)
				return;
			director.FontSize=(int)fs;
		}
		
		private void ChangeDensityMenuItem_Click(object sender, EventArgs e) {
			int delta=int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
			// The designer items carry "+8" and "-8", so each click widens or narrows the spacing
			// by 8.
			StyleSettings.Distance+=delta;
		}
		
		private void DumpStatusMenuItem_Click(object sender, EventArgs e) {
			// Holding Ctrl or Shift opens the DWM status window instead of the status dump,
			// whichever status item was clicked.
			if((ModifierKeys & (Keys.Control | Keys.Shift))!=0) {
				DwmStatusForm dsf=new DwmStatusForm(IntPtr.Zero);
				dsf.Show(this);
				return;
			}
			Dictionary<string, string> statusMap=new Dictionary<string, string>();
			this.director.DumpStatus(statusMap);
			StringBuilder sb=new StringBuilder();
			// Sorted by key so the message box lists entries in a stable order.
			foreach(KeyValuePair<string, string> entry in statusMap.OrderBy(entry => entry.Key)) {
				sb.AppendFormat("{0} = {1}", entry.Key, entry.Value);
				sb.AppendLine();
			}
			MessageBox.Show(this, sb.ToString(), "ステータス", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		
		private void ViewStyleMenuItem_Click(object sender, EventArgs e) {
			string vs=((ToolStripMenuItem)sender).Tag.ToString();
			// The menu Tags "Nico" and "Bubble" must match ViewStyle member names exactly, or
			// Enum.Parse throws.
			ViewStyle vstyle=(ViewStyle)Enum.Parse(typeof(ViewStyle), vs);
			this.ViewStyle=vstyle;
		}
		
		private void ConstraintMenuItem_Click(object sender, EventArgs e) {
			string vs=((ToolStripMenuItem)sender).Tag.ToString();
			// Tags "Liminary", "Readable" and "Permissive" are parsed as ConstraintLevel names.
			ConstraintLevel cs=(ConstraintLevel)Enum.Parse(typeof(ConstraintLevel), vs);
			Settings.ConstraintLevel=cs;
		}
		
		private void ShowImageMenuItem_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.ShowImage=ShowImageMenuItem.Checked;
		}
		
		private void ShowAsciiArtMenuItem_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.ShowAsciiArt=ShowAsciiArtMenuItem.Checked;
		}
		
		private void ShowDelayTimeMenu_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.DrawCommentDelay=ShowDelayTimeMenu.Checked;
		}
		
		private void ShowAllCommentMenu_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.ShowAllComments=ShowAllCommentMenu.Checked;
			this.scheduler.ScheduleAllComments
				=Program.Preferences.OverlayWindow.ShowAllComments;
		}
		
		private void ShowMonitoringArticlesMenu_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.ShowMonitoringArticles=ShowMonitoringArticlesMenu.Checked;
		}
		
		private void menuHideControlBoxWhenCursorFarAway_Click(object sender, EventArgs e) {
			Program.Preferences.OverlayWindow.HideControlBoxWhenCursorFarAway=menuHideControlBoxWhenCursorFarAway.Checked;
		}
		
		private void AlwaysTopMostMenuItem_Click(object sender, EventArgs e) {
			AlwaysOnTop=AlwaysTopMostMenuItem.Checked;
		}
		
		private void SpeedMenuItem_Click(object sender, EventArgs e) {
			string vs=((ToolStripMenuItem)sender).Tag.ToString();
			double val=double.Parse(vs);
			// Values below 1 count as deltas and larger ones as absolute seconds. For example,
			// "+0.5" on 5 gives 5.5, while "4" sets 4. A negative delta like "-0.5" is also below
			// 1, so it is added.
			if(val<1d) StyleSettings.PassingTime+=val;
			else StyleSettings.PassingTime=val;
		}
		
		private void FrameRateMenuItem_Click(object sender, EventArgs e) {
			string vs=((ToolStripMenuItem)sender).Tag.ToString();
			int val=int.Parse(vs);
			// Stored for next time and applied to the animator at once. The handlers below follow
			// the same pattern.
			StyleSettings.FrameRate=val;
			animator.FrameRate=val;
		}
		
		private void SpinWaitMenuItem_Click(object sender, EventArgs e) {
			string vs=((ToolStripMenuItem)sender).Tag.ToString();
			int val=int.Parse(vs);
			StyleSettings.Spinning=val;
			animator.SpinSlice=val;
		}
		
		private void menuFramerateVsync_Click(object sender, EventArgs e) {
			bool val=((ToolStripMenuItem)sender).Checked;
			StyleSettings.Vsync=val;
			animator.Vsync=val;
		}
		
		private void menuDoubleBuffering_Click(object sender, EventArgs e) {
			bool val=((ToolStripMenuItem)sender).Checked;
			StyleSettings.DoubleBuffering=val;
			animator.DoubleBuffered=val;
		}
		
		
		private void menuRecycleBuffer_Click(object sender, EventArgs e) {
			bool val=((ToolStripMenuItem)sender).Checked;
			StyleSettings.RecycleBuffer=val;
			director.RecycleCanvas=val;
		}
		
		/// <summary>
		/// Re-checks the item whose Tag text equals the current value each time the submenu opens.
		/// Separators and untagged items fail the cast or Tag test and are skipped.
		/// </summary>
		private void FrameRateMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			string fps=StyleSettings.FrameRate.ToString();
			foreach(ToolStripItem item in menu.DropDownItems) {
				ToolStripMenuItem subMenu=item as ToolStripMenuItem;
				if(subMenu==null || subMenu.Tag==null) continue;
				subMenu.Checked=(subMenu.Tag.ToString()==fps);
			}
		}
		
		private void SpinWaitMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			string fps=StyleSettings.Spinning.ToString();
			foreach(ToolStripItem item in menu.DropDownItems) {
				ToolStripMenuItem subMenu=item as ToolStripMenuItem;
				if(subMenu==null || subMenu.Tag==null) continue;
				subMenu.Checked=(subMenu.Tag.ToString()==fps);
			}
		}
		
		private void ViewStyleMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			string vs=Settings.ViewStyle.ToString();
			foreach(ToolStripItem item in menu.DropDownItems) {
				ToolStripMenuItem subMenu=item as ToolStripMenuItem;
				if(subMenu==null || subMenu.Tag==null) continue;
				subMenu.Checked=(subMenu.Tag.ToString()==vs);
			}
		}
		
		private void ConstraintMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			string vs=Settings.ConstraintLevel.ToString();
			foreach(ToolStripItem item in menu.DropDownItems) {
				ToolStripMenuItem subMenu=item as ToolStripMenuItem;
				if(subMenu==null || subMenu.Tag==null) continue;
				subMenu.Checked=(subMenu.Tag.ToString()==vs);
			}
		}
		
		private void ChangeFontSizeMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			// Item 0 is the designer's current-size label. It has no Tag, so the loop below leaves
			// its check state alone.
			menu.DropDownItems[0].Text="現在 "+Settings.Font.Size+"pt です";
			string fs=Settings.Font.Size.ToString();
			foreach(ToolStripMenuItem item in menu.DropDownItems.OfType<ToolStripMenuItem>()) {
				if(item==null || item.Tag==null) continue;
				item.Checked=(item.Tag.ToString()==fs);
			}
		}
		
		private void PassingTimeMenuItem_DropDownOpening(object sender, EventArgs e) {
			ToolStripMenuItem menu=(ToolStripMenuItem)sender;
			// A value reached through the ±0.5 steps, such as 5.5, matches no Tag, so no item is
			// checked.
			string fs=StyleSettings.PassingTime.ToString();
			foreach(ToolStripMenuItem item in menu.DropDownItems.OfType<ToolStripMenuItem>()) {
				if(item==null || item.Tag==null) continue;
				item.Checked=(item.Tag.ToString()==fs);
			}
		}
		
		private void OpenPostingFormMenuItem_Click(object sender, EventArgs e) {
			postManager.Show(this);
		}
		
		private void menuKeepConstantDelay_Click(object sender, EventArgs e) {
			// The delay dialog is modal and disposed on return. Afterwards the post manager
			// re-evaluates its condition with the scheduler's possibly changed delay.
			using(DelayModeForm form=new DelayModeForm(scheduler))
				form.ShowDialog(this);
			postManager.CheckCondition(this, false);
		}
		
		private void menuAdvertise_Click(object sender, EventArgs e) {
			SearchWindow wnd=new SearchWindow(manager);
			// This WPF window gets the form's Win32 handle as its owner, so it is tied to the
			// overlay.
			System.Windows.Interop.WindowInteropHelper helper=
			 new System.Windows.Interop.WindowInteropHelper(wnd);
			helper.Owner=this.Handle;
			wnd.Show();
		}
		
		
		#endregion
		
		#region P2P スケジューラ
		/// <summary>
		/// The message is passed by ref so the MyComment and ReplyForMe flags set here reach the
		/// director within the same struct.
		/// </summary>
		private void scheduler_OnEnqueue(ref Message message, bool timeover) {
			message.MyComment=postManager.CheckAndRemove(
				message.ArticleKey, message);
			message.ReplyForMe=postManager.PointsToPostedComment(
				message.ArticleKey, message.Body);
			this.director.EnqueueMessage(ref message, timeover);
		}
		
		private void scheduler_OnSchedule(Message message) {
			this.director.ScheduleMessage(message);
		}
		#endregion
		
		#region ILiveWindow メンバ
		event FormClosingEventHandler ILiveWindow.FormClosing {
			add { this.FormClosing += value; }
			remove { this.FormClosing -= value; }
		}
		
		event FormClosedEventHandler ILiveWindow.FormClosed {
			add { this.FormClosed += value; }
			remove { this.FormClosed -= value; }
		}
		
		void ILiveWindow.Show() {
			this.Show();
		}
		
		void ILiveWindow.Hide() {
			this.Hide();
		}
		
		void ILiveWindow.Close() {
			this.Close();
		}
		
		/// <summary>
		/// Runs after the window has closed and releases the components in creation-independent
		/// order, beginning with the scheduler.
		/// </summary>
		private void OverlayForm_FormClosed(object sender, FormClosedEventArgs e) {
			scheduler.Dispose();
			director.Dispose();
			animator.Dispose();
			tracker.Dispose();
		}
		#endregion
	}
}
