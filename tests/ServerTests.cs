/*
 * Starts the built server executable under mono as a child process and reads its standard output
 * line by line until a line containing Ctrl+C appears or the stream ends. It then checks the
 * health report heading and its indented entries, and kills the process afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Mellatec.Tests
{
    public class ServerTests
    {
        [Fact]
        public void Start_PrintsTheHealthReport()
        {
            var start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mellatec.Server.exe"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            using (var server = Process.Start(start))
            {
                try
                {
                    string line, output = "";
                    // The Ctrl+C prompt marks the end of the startup report; without this stop
                    // ReadLine would block, because the server keeps running and never closes its
                    // output.
                    while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("Ctrl+C"))
                        output += line + "\n";
                    Assert.Contains("健康状态:", output);
                    Assert.Contains("  system: ", output);
                    Assert.Contains("  database-main: Healthy", output);
                }
                finally
                {
                    // Kill sits in finally so that a failed assertion still ends the server
                    // process instead of leaving it running after the test.
                    server.Kill();
                }
            }
        }
    }
}
