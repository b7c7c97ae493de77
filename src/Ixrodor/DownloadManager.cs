/*
 * Callers add requests to a shared queue, and up to four background workers take them in order,
 * run the optional preprocess, fetch the URL and pass the result or failure to postprocess. The
 * queue's lock also guards running, each Cancelled flag and each WebRequest, so CancelAsync can
 * drop waiting requests and abort fetches in progress. Hosts that failed to connect, resolve or
 * answer in time go into downServers, which refuses new requests for them until
 * ResetServerDownStatus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Ixrodor {
    // 画像などの非同期ダウンロード。依頼主 (owner) ごとに取り消せる。
    // 接続できなかったサーバは「ダウン」として覚え、ResetServerDownStatus まで取りに行かない
    public static class DownloadManager {
        /// <summary>
        /// One queued fetch; Cancelled and WebRequest change only under the queue lock.
        /// </summary>
        private sealed class Request {
            public Uri Url;
            public object Owner;
            public Func<Uri, object, bool, bool> Preprocess;
            public Action<Uri, object, HttpWebResponse, byte[], Exception> Postprocess;
            public object UserInfo;
            public HttpWebRequest WebRequest;
            public bool Cancelled;
        }

        // 同時に取りに行く数
        private const int MaxWorkers = 4;

        private static readonly Queue<Request> queue = new Queue<Request>();
        /// <summary>
        /// Requests a worker has taken but not finished; CancelAsync searches them.
        /// </summary>
        private static readonly List<Request> running = new List<Request>();
        /// <summary>
        /// Host names, compared ignoring case.
        /// </summary>
        private static readonly HashSet<string> downServers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Live worker threads; changed only under the queue lock.
        /// </summary>
        private static int workers;

        // 一件の応答待ちの上限 (ミリ秒)
        private const int Timeout = 30000;

        public static void ResetServerDownStatus() {
            lock (downServers) {
                downServers.Clear();
            }
        }

        // owner の依頼を取り消す: 待っているものは捨て、取得中のものは中断する。取り消した依頼の postprocess は呼ばれない
        public static void CancelAsync(object owner) {
            // Rebuilds the queue without the owner's requests, keeping the rest in order; owners
            // are compared by reference.
            lock (queue) {
                var rest = new List<Request>();
                foreach (var request in queue) {
                    if (request.Owner != owner) {
                        rest.Add(request);
                    }
                }
                queue.Clear();
                foreach (var request in rest) {
                    queue.Enqueue(request);
                }
                foreach (var request in running) {
                    if (request.Owner == owner) {
                        // Process checks this flag before preprocess, before creating the request
                        // and before postprocess, so a cancelled request stops at the next of
                        // those points.
                        request.Cancelled = true;
                        if (request.WebRequest != null) {
                            // Abort makes a pending GetResponse or read fail, which ends the fetch
                            // early.
                            request.WebRequest.Abort();
                        }
                    }
                }
            }
        }

        // url のサーバがダウンしていると分かっていれば false を返し、何もしない。
        // 取りに行く直前に preprocess(url, userInfo, serverDown) を呼び、false ならやめる。
        // 取得後 (失敗しても) postprocess(url, userInfo, response, data, exception) を呼ぶ
        public static bool DownloadDataAsync(Uri url, object owner,
                Func<Uri, object, bool, bool> preprocess,
                Action<Uri, object, HttpWebResponse, byte[], Exception> postprocess,
                object userInfo) {
            if (IsServerDown(url)) {
                return false;
            }
            var request = new Request {
                Url = url,
                Owner = owner,
                Preprocess = preprocess,
                Postprocess = postprocess,
                UserInfo = userInfo,
            };
            lock (queue) {
                queue.Enqueue(request);
                // The enqueue and the count check share a lock with a worker's empty-queue exit. A
                // queued request therefore always has a live worker: either a new one starts here,
                // or one of the four already running sees the request before it quits.
                if (workers < MaxWorkers) {
                    workers++;
                    var thread = new Thread(Work);
                    thread.IsBackground = true;
                    thread.Name = "DownloadManager";
                    thread.Start();
                }
            }
            return true;
        }

        private static bool IsServerDown(Uri url) {
            lock (downServers) {
                return downServers.Contains(url.Host);
            }
        }

        private static void Work() {
            while (true) {
                Request request;
                lock (queue) {
                    // The exit and the decrement happen under the lock so DownloadDataAsync sees
                    // an accurate count.
                    if (queue.Count == 0) {
                        workers--;
                        return;
                    }
                    request = queue.Dequeue();
                    running.Add(request);
                }
                try {
                    Process(request);
                } catch (Exception ex) {
                    // Exceptions from preprocess, postprocess or elsewhere are written to the
                    // console, and the worker moves on to the next request.
                    Console.WriteLine(ex);
                } finally {
                    lock (queue) {
                        running.Remove(request);
                    }
                }
            }
        }

        private static void Process(Request request) {
            // 取り出した直後に取り消されたもの (依頼主はもう破棄されている) には前処理も呼ばない
            lock (queue) {
                if (request.Cancelled) {
                    return;
                }
            }
            // The host may have been marked down since the request was queued; preprocess is told
            // and decides. Returning false ends the request without postprocess.
            if (request.Preprocess != null && !request.Preprocess(request.Url, request.UserInfo, IsServerDown(request.Url))) {
                return;
            }
            HttpWebResponse response = null;
            byte[] data = null;
            Exception error = null;
            try {
                lock (queue) {
                    if (request.Cancelled) {
                        return;
                    }
                    // The request is created under the lock so a later CancelAsync finds it and
                    // can abort it.
                    request.WebRequest = NetUtility.CreateRequest(request.Url);
                }
                request.WebRequest.Timeout = Timeout;
                request.WebRequest.ReadWriteTimeout = Timeout;
                response = (HttpWebResponse) request.WebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var buffer = new MemoryStream()) {
                    stream.CopyTo(buffer);
                    data = buffer.ToArray();
                }
            } catch (WebException ex) {
                error = ex;
                // An HTTP error status still carries a response, which postprocess gets together
                // with the exception.
                response = ex.Response as HttpWebResponse;
                switch (ex.Status) {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.Timeout:
                        // Only these three statuses mark the host down; an HTTP 404, for example,
                        // does not.
                        lock (downServers) {
                            downServers.Add(request.Url.Host);
                        }
                        break;
                }
            } catch (IOException ex) {
                error = ex;
            } finally {
                // The response is closed before postprocess runs, so the body reaches postprocess
                // only through data.
                if (response != null) {
                    response.Close();
                }
            }
            // A request cancelled during the fetch gets no postprocess, as CancelAsync promises.
            lock (queue) {
                if (request.Cancelled) {
                    return;
                }
            }
            if (request.Postprocess != null) {
                request.Postprocess(request.Url, request.UserInfo, response, data, error);
            }
        }
    }
}
