/*
 * Runs the relay client calls against a Gateway server that is started once for the class through
 * IClassFixture and reached at its BaseUrl. ElleLio clients point at it through VPNURLOverride,
 * and PosVpn has its non-public ServiceUrl set by reflection. The synchronous calls are checked on
 * their replies. The async transaction calls report status strings and a final reply through
 * callbacks, and Run or a local event waits up to 30 seconds for that reply. VPN1001 and VPN1002
 * are the live vpn ids; VPN9999 is unknown to the server.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using LanbeNix;
using NorlaZa;
using ObviRio;
using GatewayServer;
using Xunit;

namespace PribeNex.Tests.ObviRio
{
    /// <summary>
    /// The relay calls the program makes through ElleLio (and the newer PosVpn client), against the relay stand-in
    /// of the gateway stand-in server started on a free local port.
    /// </summary>
    public class RelayClientTests : IClassFixture<RelayClientTests.Server>
    {
        public class Server : IDisposable
        {
            /// <summary>
            /// One Gateway serves all tests of the class: xUnit creates the fixture once and
            /// disposes it after the last test.
            /// </summary>
            public readonly Gateway Gateway = new Gateway();

            public Server()
            {
                Gateway.Start();
            }

            public void Dispose()
            {
                Gateway.Dispose();
            }
        }

        /// <summary>
        /// The same credentials serve the relay login (vpn_username, vpn_password) and the
        /// transaction request (username, password).
        /// </summary>
        private const string User = "manager", Password = "Manager#2024";
        private readonly string baseUrl;

        public RelayClientTests(Server server)
        {
            // Every ElleLio client and PosVpn in the class uses this URL, with its trailing slash.
            baseUrl = server.Gateway.BaseUrl + "/";
        }

        private ElleLio Client()
        {
            // A new client per test keeps client state such as
            // ProcessTransactionAsyncInternalReply apart between tests.
            return new ElleLio { VPNURLOverride = baseUrl };
        }

        private static DeviceConnectRequest Connect(string vpnid)
        {
            return new DeviceConnectRequest { vpn_id = vpnid, vpn_username = User, vpn_password = Password };
        }

        private static DeviceTransactionRequest Sale(string amount)
        {
            return new DeviceTransactionRequest { username = User, password = Password, transtype = "sale", amount = amount };
        }

        /// <summary>Runs one async transaction through ElleLio and waits for its result callback.</summary>
        private static DeviceTransactionReply Run(Action<Action<DeviceTransactionReply>, Action<string>> start, List<string> statuses, Action started = null)
        {
            DeviceTransactionReply result = null;
            using (var done = new ManualResetEventSlim())
            {
                // Statuses are added under a lock on the list, since the status callback may run
                // on another thread.
                start(r => { result = r; done.Set(); }, s => { lock (statuses) statuses.Add(s); });
                // started runs after the transaction has begun and before the wait, which lets a
                // test act on the running transaction, as the cancel test does.
                started?.Invoke();
                Assert.True(done.Wait(30000), "no result callback");
            }
            return result;
        }

        [Fact]
        public void ConnectTest_ReachesThePinpadBehindTheVpnId()
        {
            var reply = Client().ConnectTest(Connect("VPN1001"));
            Assert.Equal("Success", reply.response);
            Assert.Equal("OK", reply.description);
            Assert.Equal("Ingenico", reply.devicemake);

            // An unknown vpn id comes back as an Error reply rather than an exception.
            var unknown = Client().ConnectTest(Connect("VPN9999"));
            Assert.Equal("Error", unknown.response);
            Assert.Equal("VPN ID NOT FOUND", unknown.description);
        }

        [Fact]
        public void ResetAndReboot_AnswerForThePinpad()
        {
            var reset = Client().Reset(Connect("VPN1002"));
            var reboot = Client().Reboot(Connect("VPN1002"));
            // Reset names the pinpad's make in deviceMake: VPN1002 answers with RalteRen, whereas
            // VPN1001 answers Ingenico in ConnectTest.
            Assert.Equal(new[] { "Success", "RESET OK", "RalteRen" }, new[] { reset.response, reset.description, reset.deviceMake });
            Assert.Equal(new[] { "Success", "REBOOT OK" }, new[] { reboot.response, reboot.description });
        }

        [Fact]
        public void GetClientVPNIDsAndPinPads_ListsLiveVpnIdsWithTheirLivePinpads()
        {
            var reply = Client().GetClientVPNIDsAndPinPads(new POSVPNGetClientVPNIDsRequest(User, Password));
            Assert.Equal("Success", reply.response);
            Assert.Equal(new[] { "VPN1001", "VPN1002" }, reply.vpnids);
            // The pinpad request names its vpn id, so each box gets its own pinpads; the dead spare is left out.
            Assert.Equal("Lane 1", Assert.Single(reply.vpnids_pinpads["Front Counter"]).pinpad_aliasname);
            Assert.Equal("VPN1002", Assert.Single(reply.vpnids_pinpads["Back Office"]).vpn_id);
            Assert.False(reply.vpnids_pinpads.ContainsKey("Storage"));

            // A wrong password gives an Error reply with an empty vpnids list.
            var refused = Client().GetClientVPNIDsAndPinPads(new POSVPNGetClientVPNIDsRequest(User, "wrong"));
            Assert.Equal("Error", refused.response);
            Assert.Empty(refused.vpnids);
        }

        [Fact]
        public void ProcessTransactionAsync_PollsStatusThenGivesTheGatewayApproval()
        {
            var client = Client();
            var statuses = new List<string>();
            var reply = Run((result, status) => client.ProcessTransactionAsync(Connect("VPN1001"), new DeviceTransactionConfig(), Sale("12.34"), 0, result, status), statuses);
            Assert.Equal("Y", reply.approved);
            Assert.False(string.IsNullOrEmpty(reply.gateid));
            Assert.Equal("1111", reply.last4);
            // The prompt shown while the pinpad waits for the card comes through the status
            // callback before the approval.
            Assert.Contains("INSERT, SWIPE OR TAP CARD", statuses);
        }

        [Fact]
        public void ProcessKeyedTransactionAsync_IsApprovedAsKeyed()
        {
            var client = Client();
            var reply = Run((result, status) => client.ProcessKeyedTransactionAsync(Connect("VPN1002"), new DeviceKeyedTransactionConfig(), Sale("5.00"), 0, result, status), new List<string>());
            Assert.Equal("Y", reply.approved);
            // The relay marks a keyed sale as "1", where the Ingenico driver uses "Yes".
            Assert.Equal("1", reply.keyed);
            Assert.Equal("5454", reply.last4);
        }

        [Fact]
        public void CancelTransaction_EndsTheRunningTransactionAsCancelled()
        {
            var client = Client();
            DeviceCancelTransactionReply cancel = null;
            var reply = Run((result, status) => client.ProcessTransactionAsync(Connect("VPN1001"), new DeviceTransactionConfig(), Sale("7.00"), 0, result, status), new List<string>(),
                () => cancel = client.CancelTransaction(new DeviceCancelTransactionRequest(client.ProcessTransactionAsyncInternalReply.guid, User, Password)));
            Assert.Equal("Success", cancel.response);
            Assert.Equal("TRANSACTION CANCELLED", reply.description);
            // A cancelled transaction carries an empty gateway id.
            Assert.Equal("", reply.gateid);

            // The pinpad is free again, and a finished transaction can no longer be cancelled.
            Assert.Equal("OK", client.ConnectTest(Connect("VPN1001")).description);
            var late = client.CancelTransaction(new DeviceCancelTransactionRequest(client.ProcessTransactionAsyncInternalReply.guid, User, Password));
            Assert.Equal("TRANSACTION ALREADY COMPLETED", late.description);
        }

        [Fact]
        public void PosVpn_ProcessTransactionAsync_GivesTheGatewayApproval()
        {
            // Not disposed: PosVpn.Dispose disposes the semaphore that the polling task releases only after the result
            // callback, and releasing a disposed semaphore aborts Mono.
            var posvpn = new PosVpn(Connect("VPN1001"), statusCheckDelay: 100);
            // PosVpnApi has no URL setting; its fixed relay address is replaced by the stand-in's.
            typeof(PosVpnApi).GetProperty("ServiceUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(posvpn.Api, baseUrl);
            DeviceTransactionReply result = null;
            using (var done = new ManualResetEventSlim())
            {
                // This overload returns the started request with its guid at once and reports the
                // result only through the callback.
                var started = posvpn.ProcessTransactionAsync(Sale("3.21"), new DeviceTransactionConfig(), 0, r => { result = r; done.Set(); });
                Assert.False(string.IsNullOrEmpty(started.guid));
                Assert.True(done.Wait(30000), "no result callback");
            }
            Assert.Equal("Y", result.approved);
            Assert.False(string.IsNullOrEmpty(result.gateid));
        }

        [Fact]
        public void PosVpn_Dispose_WhileStatusIsPolled_EndsThePolling()
        {
            // A 5-second status delay keeps the polling task in its wait when Dispose is called
            // half a second after the start.
            var posvpn = new PosVpn(Connect("VPN1001"), statusCheckDelay: 5000);
            typeof(PosVpnApi).GetProperty("ServiceUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(posvpn.Api, baseUrl);
            var started = posvpn.ProcessTransactionAsync(Sale("4.56"), new DeviceTransactionConfig());
            Assert.False(string.IsNullOrEmpty(started.guid));
            Thread.Sleep(500);
            // Dispose runs on another task with a 10-second limit. A Dispose that never returns
            // then fails the assertion instead of hanging the test run.
            bool disposed = System.Threading.Tasks.Task.Run(() => posvpn.Dispose()).Wait(10000);
            // The relay's transaction is cancelled so that the pinpad is free for the other cases.
            Client().CancelTransaction(new DeviceCancelTransactionRequest(started.guid, User, Password));
            Assert.True(disposed, "Dispose did not return");
        }
    }
}
