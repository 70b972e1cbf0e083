/*
 * Lets the desktop side queue commands for a client inside the emulator and hand them out over
 * HTTP polling. UpdateClientBg and KillClientProcess append tasks with fresh GUIDs to a shared
 * list. StartServer clears that list, starts the listener and runs a background loop that answers
 * one request at a time, dispatching on a query-string value. A fetch returns the head task
 * without removing it, so the same task is served again until the client deletes it by ID.
 * StopServer ends the loop and empties the queue.
 */
namespace AndroidCommon.DuOS
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using SystemCommon;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Command queue for the client inside the emulator, which polls over HTTP. The client
    /// announces itself, fetches the oldest task, then deletes that task by ID once it is done. All
    /// state is static, so there is one listener per process; the queue is touched only under its
    /// own lock, as callers and the listener thread use it at once.
    /// </summary>
    public class DuOSHttpServer
    {
        /// <summary>
        /// Pending commands in arrival order; the head is what a fetch returns. Tasks leave only by
        /// a delete with a matching ID, or when StartServer or StopServer clears the list.
        /// </summary>
        private static List<MyTask> taskList = new List<MyTask>();

        private static HttpListener listener = new HttpListener();

        /// <summary>
        /// True while the listener loop should run; it also turns a second StartServer call into a
        /// no-op until StopServer resets it.
        /// </summary>
        private static bool flag = false;

        /// <summary>
        /// Set by an announce request and cleared only by StopServer, so a client that stops
        /// polling still reads as online.
        /// </summary>
        private static bool clientOnline = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateClientBg(string url)
        {
            try
            {
                // Each task gets a new GUID so the client can delete exactly this entry, even when
                // two tasks carry the same command and argument.
                var task = new MyTask()
                {
                    ID = Guid.NewGuid(),
                    Cmd = (7666).ToLetter(),
                    Arg = url
                };

                lock (taskList)
                {
                    taskList.Add(task);
                }
            }
            catch (Exception e) { LogHelper.Error(e, ""); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KillClientProcess(string packageName)
        {
            try
            {
                var task = new MyTask()
                {
                    ID = Guid.NewGuid(),
                    Cmd = (7686).ToLetter(),
                    Arg = packageName
                };

                lock (taskList)
                {
                    taskList.Add(task);
                }
            }
            catch (Exception e) { LogHelper.Error(e, ""); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartServer()
        {
            try
            {
                // Skipped when already running, so a repeated call neither clears the queue nor
                // starts a second loop.
                if (!flag)
                {
                    flag = true;
                    lock (taskList)
                    {
                        // Tasks queued before the server starts are dropped here.
                        taskList.Clear();
                    }

                    listener.Start();
                    listener.Prefixes.Clear();
                    listener.Prefixes.Add((8002).ToLetter());

                    Task.Factory.StartNew(() => 
                    {
                        while (flag)
                        {
                            try
                            {
                                // Blocks until a request arrives. StopServer stops the listener,
                                // which makes this throw; the catch logs it and the while check
                                // then sees flag false and ends the loop.
                                var ctx = listener.GetContext();
                                var req = ctx.Request;
                                var resp = ctx.Response;
                                resp.StatusCode = 200;
                                resp.ContentEncoding = Encoding.UTF8;

                                // Requests without this query value, or with only whitespace in
                                // it, get no body written.
                                var methodType = req.QueryString[(8062).ToLetter()];
                                if (!string.IsNullOrWhiteSpace(methodType))
                                {
                                    methodType = methodType.Trim();

                                    if (methodType == (7712).ToLetter())
                                    {
                                        clientOnline = true;
                                        WriteStream(resp.OutputStream, (8112).ToLetter());
                                    }
                                    //取第一个任务
                                    else if (methodType == (8072).ToLetter())
                                    {
                                        // Stays empty when the queue is empty, so the client then
                                        // receives an empty body.
                                        var s = "";
                                        lock (taskList)
                                        {
                                            if (taskList.Count > 0)
                                            {
                                                // Serialized under the lock so a concurrent delete
                                                // cannot remove the head between the count check and
                                                // the read.
                                                s = JsonHelper.SerializeJson(taskList.First());
                                            }
                                        }

                                        WriteStream(resp.OutputStream, s);
                                    }
                                    //任务删除
                                    else if (methodType == (8090).ToLetter())
                                    {
                                        var taskID = req.QueryString[(8130).ToLetter()];
                                        // A missing or malformed ID makes Guid.Parse throw; the
                                        // loop's catch logs it and the loop waits for the next
                                        // request.
                                        var taskGuid = Guid.Parse(taskID);
                                        lock (taskList)
                                        {
                                            var t = taskList.FirstOrDefault(_ => _.ID == taskGuid);
                                            // An ID that matches no task removes nothing but still
                                            // gets the same reply as a real delete, so repeated
                                            // deletes are harmless.
                                            if (t != null)
                                            {
                                                taskList.Remove(t);
                                            }
                                        }

                                        WriteStream(resp.OutputStream, (8112).ToLetter());
                                    }
                                    else
                                    {
                                        WriteStream(resp.OutputStream, (8140).ToLetter());
                                    }
                                }
                            }
                            catch (Exception e) { LogHelper.Error(e, ""); }
                        }
                    });
                }
            }
            catch (Exception ex) { LogHelper.Error(ex, ""); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopServer()
        {
            try
            {
                // Cleared before the listener stops so the loop, woken by the resulting exception,
                // exits instead of waiting again.
                flag = false;
                clientOnline = false;
                listener.Stop();
                lock (taskList)
                {
                    taskList.Clear();
                }
            }
            catch (Exception ex) { LogHelper.Error(ex, ""); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteStream(Stream s, string str)
        {
            // Disposing the writer flushes and closes the response's output stream, which sends
            // the reply.
            using (var sw = new StreamWriter(s))
            {
                sw.Write(str);
            }
        }

        /// <summary>
        /// 获取客户端连接状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetClientOnlineState()
        {
            return clientOnline;
        }
    }

    public class MyTask
    {
        public Guid ID { get; set; }

        public string Cmd { get; set; }

        public string Arg { get; set; }
    }
}
