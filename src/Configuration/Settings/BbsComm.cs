/*
 * Holds one integer setting, the minimum retrieve interval, with a default that applies until a
 * value is assigned.
 */
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
    /// <summary>
    /// 掲示板連携の設定。
    /// </summary>
    public class BbsComm
    {
        /// <summary>
        /// 最低再取得時間を指定します。
        /// </summary>
        public int MinRetrieveInterval
        {
            get { return this.minRetrieveInterval; }
            set { this.minRetrieveInterval = value; }
        }
        /// <summary>
        /// This default stays in effect until the setter runs; the setter stores any int unchanged.
        /// </summary>
        private int minRetrieveInterval = 10;
    }
}
