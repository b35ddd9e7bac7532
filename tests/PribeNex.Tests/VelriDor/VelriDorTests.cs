using System;
using System.Linq;
using PribeNex.Tests.TaldeToParts;
using TaldeTo;
using VelriDor;
using Xunit;

namespace PribeNex.Tests.VelriDorParts
{
    public class VelriDorTests : IClassFixture<GatewayFixture>
    {
        /// <summary>
        /// Client 1001 and site 2001 are the ones the schedules are posted and read under; User and
        /// Password come from the fixture.
        /// </summary>
        private const string User = GatewayFixture.User, Password = GatewayFixture.Password, Client = "1001", Site = "2001";
        private readonly GatewayFixture fx;
        private readonly cVelriDor velriDor;

        public VelriDorTests(GatewayFixture fx)
        {
            this.fx = fx;
            velriDor = new cVelriDor { TransURL = fx.Gateway.BaseUrl, StatsURL = fx.Gateway.BaseUrl };
        }

        private string Ticket(Transact.ProcessTransactionRequest request) =>
            fx.Client2Gateway().Transact.ProcessTransaction(request).gateid;

        /// <summary>
        /// The start field is today's month and two-digit year; the test below expects it to come
        /// back with "15" between them as StartMMYY. The active flag defaults to "Yes".
        /// </summary>
        private cPostRecurringReply Post(string ticket, string active = "Yes") =>
            velriDor.PostRecurring(new cPostRecurringRequest("", User, Client, Password, Site, "1", ticket, "9.99", "12", DateTime.Today.ToString("MMyy"), "1230", active,
                                                             "127.0.0.1", "M", "", "15", "INV-7", "ada@example.com"));

        [Fact]
        public void PostedScheduleIsReturnedByTheRecurringGets()
        {
            string ticket = Ticket(TransactTests.Sale("4111111111114321", "9.99"));
            var post = Post(ticket);
            Assert.Equal("SUCCESS", post.Response);
            // A Description with fewer than three space-separated words would throw here rather
            // than fail an assertion.
            string recurid = post.Description.Split(' ')[2];

            // Filters on "4111" and active "Yes"; the stored card is expected masked down to its
            // last four digits.
            var active = velriDor.GetRecurring(new cGetRecurringRequest("0", User, Client, Password, Site, "4111", "", "Yes", "", "", ""));
            var mine = Assert.Single(active.TbleRecurrings, r => r.RecurId == recurid);
            Assert.Equal("************4321", mine.CardNumber);
            Assert.Equal("9.99", mine.AmtCharged);
            Assert.Equal(ticket, mine.Ticket);

            var single = velriDor.GetSingleRecurringRecord(new cGetSingleRecurringRecordRequest(recurid, User, Client, Password, Site));
            Assert.Equal("INV-7", single.recurring.Invoice);
            Assert.Equal(DateTime.Today.ToString("MM") + "15" + DateTime.Today.ToString("yy"), single.recurring.StartMMYY);

            // The "No" filter must leave the active schedule out, while "ALL" must include it.
            var inactive = velriDor.GetRecurring(new cGetRecurringRequest("0", User, Client, Password, Site, "", "", "No", "", "", ""));
            Assert.DoesNotContain(inactive.TbleRecurrings, r => r.RecurId == recurid);
            var all = velriDor.GetRecurring(new cGetRecurringRequest("0", User, Client, Password, Site, "", "", "ALL", "", "", ""));
            Assert.Contains(all.TbleRecurrings, r => r.RecurId == recurid);
        }

        [Fact]
        public void StartedScheduleIsBilledOnItsTicketsCardOrCheck()
        {
            var card = fx.Client2Gateway().Transact.ProcessTransaction(TransactTests.Sale("5454545454545454", "9.99"));
            string recurid = Post(card.gateid).Description.Split(' ')[2];
            // Posting is expected to bill the schedule at once, with the site name of site 2001
            // and the posted invoice.
            var cardTrans = velriDor.GetRecurTrans(new cGetRecurTransRequest("0", User, Client, Password, Site, "", "", ""));
            var billed = Assert.Single(cardTrans.TblRecurringTransactions, t => t.RecurId == recurid);
            Assert.Equal("Y", billed.Approved);
            Assert.Equal("9.99", billed.Amount);
            Assert.Equal("INV-7", billed.Invoice);
            Assert.Equal("Harbor Street", billed.SiteName);

            // An empty card number together with routing, account and check numbers makes this
            // sale a check.
            var check = TransactTests.Sale("", "9.99");
            check.routeno = "011000015";
            check.accountno = "123456789";
            check.checkno = "1001";
            string checkRecur = Post(Ticket(check)).Description.Split(' ')[2];
            // Assert.Single holds because this is the one check schedule posted in the class; the
            // account number comes back masked to its last four.
            var checkTrans = velriDor.GetRecurCheckTrans(new cGetRecurCheckTransRequest("0", User, Client, Password, Site, "", "", "Y"));
            var paid = Assert.Single(checkTrans.TblRecurringCheckTransactions);
            Assert.Equal(checkRecur, paid.RecurId);
            Assert.Equal("*****6789", paid.CardNumber);
            Assert.DoesNotContain(cardTrans.TblRecurringTransactions, t => t.RecurId == checkRecur);
        }

        [Fact]
        public void RecurringCallsRefuseOtherClientsAndUnknownTickets()
        {
            // Client 1002 with no site is refused, and so is a post on the unknown ticket
            // "999999".
            var refused = velriDor.GetRecurring(new cGetRecurringRequest("0", "clerk", "1002", "Clerk#2024", "", "", "", "Yes", "", "", ""));
            Assert.Equal("ERROR", refused.Response);
            Assert.Equal("ERROR", Post("999999").Response);
        }
    }
}
