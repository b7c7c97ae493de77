/*
 * Extension methods that run a delegate on a form's UI thread without making the caller wait for
 * it. Off the UI thread, a queued work item makes the blocking Invoke call, so the caller returns
 * at once; on the UI thread, the delegate runs immediately. Exceptions are written to the console
 * and never reach the caller.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Ixrodor.Frontend.Views {
    public static class FormUtility {
        // ラムダや匿名メソッドは Delegate に変換できないので Action で受ける
        public static void InvokeAsync(this Form form, Action method) {
            // The cast selects the Delegate overload, with args left as an empty array.
            InvokeAsync(form, (Delegate) method);
        }

        public static void InvokeAsync(this Form form, Delegate method, params object[] args) {
            if (form.InvokeRequired) {
                var callback = new WaitCallback(_ => {
                    // The form may be disposed before the work item runs, and it can still be
                    // disposed between this check and Invoke, which is why ObjectDisposedException
                    // and InvalidOperationException are ignored below.
                    if (form.IsDisposed) {
                        return;
                    }
                    try {
                        form.Invoke(new MethodInvoker(() => {
                            try {
                                method.DynamicInvoke(args);
                            } catch (Exception ex) {
                                Console.WriteLine("Unhandled exception in DynamicInvoke in FormUtility.InvokeAsync");
                                Console.WriteLine(ex);
                            }
                        }));
                    } catch (ObjectDisposedException) {
                    } catch (InvalidOperationException) {
                    } catch (Exception ex) {
                        Console.WriteLine("Unhandled exception in FormUtility.InvokeAsync");
                        Console.WriteLine(ex);
                    }
                });
                Chronos.QueueUserWorkItem(callback);
            } else {
                try {
                    method.DynamicInvoke(args);
                } catch (Exception ex) {
                    Console.WriteLine("Unhandled exception in FormUtility.InvokeAsync (syncronized)");
                    Console.WriteLine(ex);
                }
            }
        }
    }
}
