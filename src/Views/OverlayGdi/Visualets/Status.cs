/*
 * Draws overlay status lines near the lower-left corner of its parent. Depending on state, these
 * are notes about shown comments, about fixed threads, or about waiting for the selection engine;
 * otherwise they list the candidate threads with their last comment numbers. The manager's status
 * event stores the latest candidates and monitored articles, which each Draw reads. BindSurface
 * creates the font and brushes for a surface and releases them when given null, as DisposeSelf
 * does before unsubscribing from the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrodor.Gfx;
using Ixrodor.Providers;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	sealed class Status : Visualet
	{
		readonly ThreadManager manager;
		readonly Borders borders;

		TextFormat tfTitle;

		Brush brushBlack;
		Brush brushDGray;
		Brush brushWhite;

		MonitoringArticle[] candidates;
		Article[] monitorings;

		public Status(ThreadManager manager, Borders borders)
		{
			this.manager = manager;
			this.borders = borders;

			this.manager.OnUpdateMonitoringStatus += manager_OnUpdateMonitoringStatus;
		}

		protected override void DisposeSelf()
		{
			BindSurface(null, null, null);
			manager.OnUpdateMonitoringStatus -= manager_OnUpdateMonitoringStatus;
		}

		void manager_OnUpdateMonitoringStatus(MonitoringArticle[] candidates, Article[] monitorings)
		{
			this.candidates = candidates;
			this.monitorings = monitorings;
		}

		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			// Old resources are disposed and nulled before new ones are created, so rebinding to
			// another surface, or passing null, leaves nothing tied to the previous surface.
			Utility.DisposeIfNotNull(tfTitle);
			Utility.DisposeIfNotNull(brushBlack);
			Utility.DisposeIfNotNull(brushWhite);
			Utility.DisposeIfNotNull(brushDGray);

			tfTitle = null;
			brushBlack = null;
			brushWhite = null;
			brushDGray = null;

			if (surface != null)
			{
				tfTitle = device.CreateTextFormat("ＭＳ Ｐゴシック", FontWeight.Regular, 16);
				brushBlack = surface.CreateBrush(System.Drawing.Color.Black);
				brushWhite = surface.CreateBrush(System.Drawing.Color.White);
				brushDGray = surface.CreateBrush(System.Drawing.Color.DarkGray);
			}
		}

		protected override bool LayoutSelf(Visualet mother, long time)
		{
			// The visualet fills its parent completely.
			SizeTo(mother.Width, mother.Height);
			return true;
		}

		protected override void Draw(Context g, System.Drawing.Point cursorpos, long time)
		{
			// With the monitoring list turned off, the status is still drawn while the borders are
			// visible.
			if (!Program.Preferences.OverlayWindow.ShowMonitoringArticles)
			{
				if ((borders == null) || (!borders.Visible)) return;
			}

			var texts = new List<string>();
			var front = new List<Brush>();
			var back = new List<Brush>();

			if (Program.Preferences.OverlayWindow.ShowAllComments)
			{
				texts.Add("《 P2Pで受信したレスは全て表示しています 》");
				front.Add(brushWhite);
				back.Add(brushBlack);
			}

			// When AutoImmigrate is false, the fixed threads come from GetMonitoringArticles
			// rather than from the stored candidates.
			if (manager.AutoImmigrate == false)
			{
				texts.Add("《 取得するスレッドを固定しています 》");
				front.Add(brushWhite);
				back.Add(brushBlack);

				foreach (var m in manager.GetMonitoringArticles())
				{
					texts.Add(String.Format("{0} ({1})", m.Title, m.LastCommentNumber));
					front.Add(brushWhite);
					back.Add(brushBlack);
				}
			}
			else if (candidates == null)
			{
				texts.Add("《 スレッド選択エンジンの処理を待っています 》");
				front.Add(brushWhite);
				back.Add(brushBlack);
			}
			else
			{
				var c = 0;
				MonitoringArticle cand;
				foreach (var m in candidates)
				{
					cand = m;
					// jamming is true when the candidate's key is absent from the monitored
					// articles. Monitored candidates are drawn in white, and unmonitored ones in
					// dark gray, but only for the first three.
					var jamming = (null == monitorings.FirstOrDefault(monitored => (monitored.Key == cand.Key)));
					if (!jamming)
					{
						texts.Add(String.Format("{0} ({1})", m.Title, m.LastCommentNumber));
						front.Add(brushWhite);
					}
					else if (c < 3)
					{
						texts.Add(String.Format("{0} ({1})", m.Title, m.LastCommentNumber));
						front.Add(brushDGray);
						c++;
					}
					// The background turns dark gray while the manager is migrating, provided
					// blinking on thread switches is enabled.
					if (Program.Preferences.OverlayWindow.BlinkOnSwitchingArticle && manager.Migrating)
						back.Add(brushDGray);
					else
						back.Add(brushBlack);
				}
			}

			// Reversing puts the last added line at row 0, the bottom of the stack, so the first
			// line added ends up on top.
			texts.Reverse();
			front.Reverse();
			back.Reverse();

			var ft = tfTitle;
			var row = 0;
			foreach (var t in texts)
			{
				var bf = front[row];
				var bb = back[row];

				// Rows stack upward from 12 pixels above the bottom. For example, a height of 600
				// with a 16-pixel format gives y = 600 - 12 - 20 = 568 for row 0 and 548 for row
				// 1.
				var y = Size.Height - 12 - (ft.Height + 4) * (row + 1);
				g.DrawEdgedText(t, ft, bf, bb, 16, y, 1.5f);
				row++;
			}
		}
	}
}
