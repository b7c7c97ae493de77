/*
 * Checks SstpClient against a loopback listener: the text of a SEND request, and an IOException on
 * a non-200 status. ServeOnce accepts one connection, reads request lines up to the blank line or
 * the end of the stream, and answers with the given status followed by a blank line. It returns
 * the lines joined with "\n".
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ixrodor.Services;
using Xunit;

namespace Ixrodor.Tests {
    public class SstpClientTests {
        // 一つの接続を受け、空行までの要求を読んで status を返す
        private static async Task<string> ServeOnce(TcpListener listener, string status) {
            using (var client = await listener.AcceptTcpClientAsync().ConfigureAwait(false)) {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.UTF8);
                var request = new StringBuilder();
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine())) {
                    request.Append(line).Append('\n');
                }
                var bytes = Encoding.UTF8.GetBytes(status + "\r\n\r\n");
                stream.Write(bytes, 0, bytes.Length);
                return request.ToString();
            }
        }

        [Fact]
        public async Task SendWritesAnSstpSendRequestAndChecksTheStatus() {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try {
                // SstpClient.Port is static, so the client connects to this listener's port chosen
                // by the operating system.
                SstpClient.Port = ((IPEndPoint) listener.LocalEndpoint).Port;

                var served = ServeOnce(listener, "SSTP/1.1 200 OK");
                using (var client = new SstpClient()) {
                    client.Connect();
                    client.Send(@"\_qこんにちは\nworld");
                }
                // The script is sent as written, backslash sequences included, between the Sender
                // and Charset headers.
                Assert.Equal("SEND SSTP/1.1\nSender: Ixrodor\nScript: \\_qこんにちは\\nworld\nCharset: UTF-8\n", await served);

                served = ServeOnce(listener, "SSTP/1.1 400 Bad Request");
                using (var client = new SstpClient()) {
                    client.Connect();
                    Assert.Throws<IOException>(() => client.Send("x"));
                }
                // The server task is awaited before the listener is stopped in the finally.
                await served;
            } finally {
                listener.Stop();
            }
        }
    }
}
