// Stand-in for the client of BouyomiChan (棒読みちゃん), the speech program that runs outside
// Ixrodor: a .NET Remoting IPC client of the BouyomiChanRemoting contract in src/MISAZO/Utility.
// With no speech program listening, its calls throw RemotingException.
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace MISAZO.Utility
{
    public class BouyomiChanClient : IDisposable
    {
        /// <summary>
        /// 棒読みちゃんが公開しているリモートオブジェクトの URL
        /// </summary>
        private const string RemotingUrl = "ipc://BouyomiChan/Remoting";

        private IpcClientChannel channel;
        private readonly BouyomiChanRemoting remoting;

        public BouyomiChanClient()
        {
            // チャネル名は登録ごとに一意にする (同じ名前の二度目の登録は失敗する)
            this.channel = new IpcClientChannel("BouyomiChanClient-" + Guid.NewGuid().ToString("N"), null);
            ChannelServices.RegisterChannel(this.channel, false);
            this.remoting = (BouyomiChanRemoting)Activator.GetObject(typeof(BouyomiChanRemoting), RemotingUrl);
        }

        /// <summary>
        /// 棒読みちゃんに文字列を読み上げさせます
        /// </summary>
        /// <param name="sTalkText">読み上げる文字列</param>
        public void AddTalkTask(string sTalkText)
        {
            this.remoting.AddTalkTask(sTalkText);
        }

        public void Dispose()
        {
            if (this.channel != null)
            {
                ChannelServices.UnregisterChannel(this.channel);
                this.channel = null;
            }
        }
    }
}
