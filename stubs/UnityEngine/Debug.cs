// Stand-in for the Unity engine's Debug and LogType (UnityEngine), written for this project's callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();
        static readonly Queue<KeyValuePair<string, LogType>> fromOtherThreads = new Queue<KeyValuePair<string, LogType>>();
        internal static int mainThread = -1;

        /// <summary>
        /// Log, LogWarning and LogError hand the log callback an empty stack trace, whereas Unity
        /// passes the calling stack.
        /// </summary>
        public static void Log(object message) { Write(message, LogType.Log, ""); }
        public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }
        public static void LogError(object message) { Write(message, LogType.Error, ""); }
        public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? ""); }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
                // Unity hands log callbacks to scripts on the main thread (the one running frames); other threads' logs wait for the next frame.
                if (mainThread != -1 && Thread.CurrentThread.ManagedThreadId != mainThread)
                {
                    // Only the text and type are queued, so a stack trace logged on another
                    // thread, even an exception's, reaches the callback as empty.
                    fromOtherThreads.Enqueue(new KeyValuePair<string, LogType>(text, type));
                    return;
                }
            }
            Deliver(text, stackTrace, type);
        }

        static void Deliver(string text, string stackTrace, LogType type)
        {
            Application.LogCallback callback = Application.logCallback;
            if (callback == null) return;
            try { callback(text, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
        }

        internal static void DeliverOtherThreadLogs()
        {
            KeyValuePair<string, LogType>[] pending;
            lock (gate)
            {
                pending = fromOtherThreads.ToArray();
                fromOtherThreads.Clear();
            }
            foreach (var p in pending) Deliver(p.Key, "", p.Value);
        }
    }
}
