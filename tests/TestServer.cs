using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using AlnevioStub;
using Melnotro.Alnevio;

// The client's session cookie is cached process-wide, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The Alnevio stand-in, started once per test run on a free loopback port with the shipped data;
    /// ALNEVIO_URL, ALNEVIO_API_KEY and ALNEVIO_API_SECRET point to it.
    /// </summary>
    public static class TestServer
    {
        public const string Key = "test-key";
        public const string Secret = "test-secret";
        private static readonly object sync = new object();
        private static AlnevioServer instance;

        public static AlnevioServer Instance
        {
            get
            {
                lock (sync)
                {
                    if (instance == null)
                    {
                        instance = StartNew(Key, Secret);
                        Environment.SetEnvironmentVariable("ALNEVIO_URL", AddressOf(instance).ToString());
                        Environment.SetEnvironmentVariable("ALNEVIO_API_KEY", Key);
                        Environment.SetEnvironmentVariable("ALNEVIO_API_SECRET", Secret);
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Starts the shared server again on its port after a test stopped it; its sessions are gone.
        /// </summary>
        public static void Restart()
        {
            lock (sync)
            {
                instance = new AlnevioServer(instance.Port, Key, Secret, AlnevioServer.DefaultDataFile);
                instance.Start();
            }
        }

        public static Uri Address
        {
            get { return AddressOf(Instance); }
        }

        public static Uri AddressOf(AlnevioServer server)
        {
            return new Uri(string.Format("http://127.0.0.1:{0}/api", server.Port));
        }

        /// <summary>
        /// A further started server with its own key and secret; the caller stops it.
        /// </summary>
        public static AlnevioServer StartNew(string key, string secret)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new AlnevioServer(port, key, secret, AlnevioServer.DefaultDataFile);
            server.Start();
            return server;
        }
    }

    public class RequestLog : IRequestLog
    {
        public readonly List<RequestInfo> Entries = new List<RequestInfo>();

        public void LogRequest(RequestInfo requestInfo)
        {
            Entries.Add(requestInfo);
        }
    }
}
