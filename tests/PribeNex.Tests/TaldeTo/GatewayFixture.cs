using System;
using GatewayServer;

namespace PribeNex.Tests.TaldeToParts
{
    /// <summary>The gateway stand-in on a free port of 127.0.0.1, and a client pointed at it as the program points its own.</summary>
    public class GatewayFixture : IDisposable
    {
        public const string User = "manager", Password = "Manager#2024";
        public const int Client = 1001, Site = 2001;

        public Gateway Gateway { get; } = new Gateway();

        public GatewayFixture()
        {
            Gateway.Start();
        }

        public global::TaldeTo.TaldeTo Client2Gateway() =>
            new global::TaldeTo.TaldeTo { transURL = Gateway.BaseUrl, statsURL = Gateway.BaseUrl };

        public void Dispose() => Gateway.Stop();
    }
}
