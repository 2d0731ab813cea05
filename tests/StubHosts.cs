/*
 * Keeps a single stub server for the whole test process, created by the first Start call from a
 * test class constructor; later calls return at once.
 */
using System;
using System.Configuration;
using Mellatec.Stubs;

namespace Mellatec.Tests
{
    /// <summary>
    /// 在测试进程中启动替身服务（端口取自 tests/App.config 的 TranslateApiUrl）
    /// </summary>
    internal static class StubHosts
    {
        private static StubServer _server;

        public static void Start()
        {
            if (_server != null)
                return;
            // Only the port of the configured URL is used, and a missing or malformed setting
            // makes new Uri throw here.
            _server = new StubServer(new Uri(ConfigurationManager.AppSettings["TranslateApiUrl"]).Port);
            _server.Start();
        }
    }
}
