/*
 * Sends one SSTP SEND request over a TCP connection to the loopback address and checks the status
 * line of the reply. Connect must run before Send, and Dispose closes the connection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Ixrodor.Services {
    // SSTP クライアント: このマシンで動くデスクトップマスコット (SSTP サーバ) にスクリプトを送る
    public class SstpClient : IDisposable {
        // SSTP サーバの待ち受けポート
        public static int Port = 9801;

        private TcpClient client;

        public void Connect() {
            this.client = new TcpClient();
            // With five seconds set, a missing status line makes the read in Send fail instead of
            // blocking indefinitely.
            this.client.ReceiveTimeout = 5000;
            this.client.Connect(IPAddress.Loopback, Port);
        }

        // SakuraScript を SEND で送り、応答の状態行を読む。2xx 以外は IOException
        public void Send(string script) {
            var request = "SEND SSTP/1.1\r\n"
                + "Sender: Ixrodor\r\n"
                + "Script: " + script.Replace("\r", "").Replace("\n", "") + "\r\n"
                + "Charset: UTF-8\r\n"
                + "\r\n";
            var bytes = Encoding.UTF8.GetBytes(request);
            var stream = this.client.GetStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();

            var status = new StreamReader(stream, Encoding.UTF8).ReadLine();
            var parts = status == null ? new string[0] : status.Split(' ');
            // For example, "SSTP/1.1 200 OK" passes, while "SSTP/1.1 400 Bad Request", an empty
            // line or a closed stream (null status) throws.
            if (parts.Length < 2 || !parts[0].StartsWith("SSTP/", StringComparison.Ordinal) || !parts[1].StartsWith("2", StringComparison.Ordinal)) {
                throw new IOException("SSTP request failed: " + status);
            }
        }

        public void Dispose() {
            if (this.client != null) {
                this.client.Close();
                this.client = null;
            }
        }
    }
}
