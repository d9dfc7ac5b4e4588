// Stand-in for Android.OS: the main thread's message loop, bundles, messages, build info, process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>Thrown by Process.KillProcess to unwind the main thread's work, as the process ends there.</summary>
    public class ProcessKilledException : Exception
    {
        public ProcessKilledException() : base("process killed") { }
    }

    /// <summary>
    /// The main thread: one thread running posted work in order. Work that throws ends the loop,
    /// as an uncaught exception ends the app; Crash then holds the exception.
    /// </summary>
    public class Looper
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;
        private volatile bool quit;

        public static Looper MainLooper { get; private set; }

        public Exception Crash { get; private set; }
        public bool Killed { get; private set; }
        public bool IsRunning => !queue.IsAddingCompleted;
        public bool IsCurrentThread => Thread.CurrentThread == thread;

        private Looper()
        {
            thread = new Thread(Loop) { Name = "main", IsBackground = true };
        }

        /// <summary>Starts a new main thread and makes it the main looper.</summary>
        public static Looper PrepareMainLooper()
        {
            MainLooper = new Looper();
            MainLooper.thread.Start();
            return MainLooper;
        }

        public void Post(Action action)
        {
            if (!queue.IsAddingCompleted)
            {
                try { queue.Add(action); } catch (InvalidOperationException) { }
            }
        }

        public void Quit()
        {
            quit = true;
            queue.CompleteAdding();
        }

        /// <summary>Blocks until the loop has ended.</summary>
        public bool Join(int millisecondsTimeout = Timeout.Infinite) => thread.Join(millisecondsTimeout);

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                if (quit) break;
                try
                {
                    action();
                }
                catch (Exception e) when (IsKill(e))
                {
                    // KillProcess has already ended the loop; the work just unwinds.
                }
                catch (Exception e)
                {
                    Crash = e;
                    Console.WriteLine("[Crash] " + e);
                    Quit();
                }
            }
        }

        private static bool IsKill(Exception e)
        {
            for (; e != null; e = e.InnerException)
                if (e is ProcessKilledException) return true;
            return false;
        }

        internal void Kill()
        {
            if (!Killed) Console.WriteLine("[Process] killed");
            Killed = true;
            Quit();
        }

        private class MainThreadContext : SynchronizationContext
        {
            private readonly Looper looper;
            public MainThreadContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) d(state);
                else
                {
                    using (var done = new ManualResetEventSlim())
                    {
                        looper.Post(() => { try { d(state); } finally { done.Set(); } });
                        done.Wait();
                    }
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;
        public ICollection<string> KeySet() => values.Keys;
        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;
    }

    public class Message : Java.Lang.Object
    {
        internal Handler Target;

        public Bundle Data { get; set; } = new Bundle();
        public Java.Lang.Object Obj { get; set; }
        internal bool Sent { get; private set; }

        public void SendToTarget()
        {
            Sent = true;
            // A message made with new Message() has no target, so here it is only marked sent and
            // goes nowhere; Android's sendToTarget throws a NullPointerException for it.
            Target?.Dispatch(this);
        }
    }

    /// <summary>Hands messages to the main thread.</summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Action<Message> callback;

        public Handler(Action<Message> callback = null) { this.callback = callback; }

        public Message ObtainMessage() => new Message { Target = this };

        internal void Dispatch(Message message)
        {
            // Work always goes to the main looper, whichever thread made the handler, and a
            // handler without a callback drops the message; on Android a handler runs on the
            // looper of the thread that made it and hands such messages to HandleMessage.
            if (callback != null) Looper.MainLooper.Post(() => callback(message));
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19, Lollipop = 21, R = 30
    }

    public static class Build
    {
        /// <summary>The device's model name (a setting of the stand-in).</summary>
        public static string Model { get; set; } = "Pixel 5";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the app: the main loop stops and the current work unwinds.</summary>
        public static void KillProcess(int pid)
        {
            // Unlike Android, where the process dies at once, this only stops the main loop and
            // throws only when called on the main thread; work on other threads goes on.
            var looper = Looper.MainLooper;
            looper.Kill();
            if (looper.IsCurrentThread)
                throw new ProcessKilledException();
        }
    }
}
