/*
 * Singleton logger that writes through System.Diagnostics.Trace: Info as information, and Error
 * and Fatal as errors, with Fatal tagged [Fatal].
 */
using System;

namespace Mellatec.Trace
{
    /// <summary>
    /// 服务端日志，写入 System.Diagnostics.Trace
    /// </summary>
    public sealed class ServerSide
    {
        public static ServerSide Instance { get; } = new ServerSide();

        public void Info(string message, params object[] details)
        {
            // Details are joined with spaces after the message, so Info("saved", 5, "ok") writes
            // "saved 5 ok"; with no details, a trailing space remains.
            System.Diagnostics.Trace.TraceInformation(string.Join(" ", message, string.Join(" ", details)));
        }

        public void Error(string message, Exception ex)
        {
            System.Diagnostics.Trace.TraceError($"{message} {ex}");
        }

        public void Fatal(string message, Exception ex = null)
        {
            System.Diagnostics.Trace.TraceError($"[Fatal] {message} {ex}");
        }
    }
}
