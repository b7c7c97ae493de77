using System;

namespace MISAZO.Utility
{
    /// <summary>
    /// Derives from MarshalByRefObject so calls through a .NET Remoting proxy run in the process
    /// hosting the object; the member signatures are the contract with that host.
    /// </summary>
    public class BouyomiChanRemoting : MarshalByRefObject
    {		
		#region メソッド
		/// <summary>
		/// 棒読みちゃんに文字列を読み上げさせます
		/// </summary>
		/// <param name="sTalkText">読み上げる文字列</param>
		public void AddTalkTask(string sTalkText)
		{
		}
		
		/// <summary>
		/// 棒読みちゃんに文字列を読み上げさせます
		/// </summary>
		/// <param name="sTalkText">読み上げる文字列</param>
		/// <param name="iSpeed">速度 -1:棒読みちゃん画面上の設定 20-300:指定した速度(20～300)</param>
		/// <param name="iVolume">ボリューム -1:棒読みちゃん画面上の設定 0-100:指定したボリューム(0-100)</param>
		public void AddTalkTask(string sTalkText,int iSpeed,int iVolume,int vType)
		{
		}

		/// <summary>
		/// 棒読みちゃんに文字列を読み上げさせます
		/// </summary>
		/// <param name="sTalkText">読み上げる文字列</param>
		/// <param name="iSpeed">速度 -1:棒読みちゃん画面上の設定 20-300:指定した速度(20～300)</param>
		/// <param name="iTone">音程 -1:棒読みちゃん画面上の設定 20-300:指定した音程(20～300)</param>
		/// <param name="iVolume">ボリューム -1:棒読みちゃん画面上の設定 0-100:指定したボリューム(0-100)</param>
		public void AddTalkTask(string sTalkText,int iSpeed,int iTone,int iVolume,int vType)
		{
		}

		/// <summary>
		/// 棒読みちゃんで再生中の音声と再生待ちのタスクをすべてクリアします
		/// </summary>
		public void ClearTalkTasks()
		{
		}
		
		/// <summary>
		/// 棒読みちゃんで再生中の音声を読み飛ばします
		/// </summary>
		public void SkipTalkTask()
		{
		}
		#endregion
		
		#region プロパティ
		/// <summary>
		/// 現在読み上げリストに入っているタスクの数を取得します
		/// </summary>
		public int TalkTaskCount
		{
			get
			{
				// On a local instance each getter throws NullReferenceException (throw null), and
				// the methods and the Pause setter do nothing.
				throw null;
			}
		}
		
		/// <summary>
		/// 棒読みちゃんが読み上げ中ならtrue、そうでなければfalseを返します
		/// </summary>
		public bool NowPlaying
		{
			get
			{
				throw null;
			}
		}
		
		/// <summary>
		/// 棒読みちゃんのポーズ状態(一時停止)を取得/設定します
		/// </summary>
		public bool Pause
		{
			get
			{
				throw null;
			}
			set
			{
			}
		}
		#endregion
    }
}
