/*
 * Exercises the web-service client directly against the fixture's gateway, with no screens. Each
 * test instance takes the Transact part of a client from the fixture, builds requests with the
 * fixture's user, password and site, and checks the reply fields; Sale builds the common request
 * and is shared internally. The last two tests check Utility's amount and XML helpers without any
 * request.
 */
using TaldeTo;
using Xunit;

namespace PribeNex.Tests.TaldeToParts
{
    public class TransactTests : IClassFixture<GatewayFixture>
    {
        private readonly GatewayFixture fx;
        private readonly Transact transact;

        public TransactTests(GatewayFixture fx)
        {
            this.fx = fx;
            // Client2Gateway gives a new client whose transaction and stats URLs both point at the
            // gateway's base address.
            transact = fx.Client2Gateway().Transact;
        }

        /// <summary>
        /// transtype defaults to SALE; the gift card test passes ACTIVATE through the same builder.
        /// </summary>
        internal static Transact.ProcessTransactionRequest Sale(string card, string amount, string type = "SALE") =>
            new Transact.ProcessTransactionRequest(GatewayFixture.User, GatewayFixture.Password)
            { siteid = GatewayFixture.Site, transtype = type, cardnumber = card, amount = amount, firstname = "Ada", lastname = "Lovelace" };

        [Fact]
        public void SaleIsApprovedWithANewGateId()
        {
            var reply = transact.ProcessTransaction(Sale("4111111111111111", "12.50"));
            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Y", reply.approved);
            Assert.True(int.Parse(reply.gateid) > 0);
            // last4 is the card number's final four digits, and approvedamt echoes the full amount
            // asked.
            Assert.Equal("1111", reply.last4);
            Assert.Equal("VISA", reply.cardtype);
            Assert.Equal("12.50", reply.approvedamt);
            Assert.NotEqual("", reply.authcode);
        }

        [Fact]
        public void DeclinedCardAndBusinessCardRules()
        {
            // The gateway's rules as asserted: the first card is declined at 5.00, the card
            // approved elsewhere is declined at 10000.00, and the third card comes back approved
            // as B rather than Y.
            Assert.Equal("N", transact.ProcessTransaction(Sale("4111111111110002", "5.00")).approved);
            Assert.Equal("N", transact.ProcessTransaction(Sale("4111111111111111", "10000.00")).approved);
            Assert.Equal("B", transact.ProcessTransaction(Sale("4055011111111111", "5.00")).approved);
        }

        [Fact]
        public void VoidFindsTheSaleAndAGatewayErrorWithoutGateIdIsMarkedE()
        {
            var sale = transact.ProcessTransaction(Sale("5454545454545454", "20.00"));
            var voidRequest = new Transact.ProcessTransactionRequest(GatewayFixture.User, GatewayFixture.Password)
            { siteid = GatewayFixture.Site, transtype = "VOID", gateid = int.Parse(sale.gateid) };
            Assert.Equal("Y", transact.ProcessTransaction(voidRequest).approved);

            // The same void sent again is refused: response ERROR, approved E and a description
            // saying it was already voided.
            var again = transact.ProcessTransaction(voidRequest);
            Assert.Equal("ERROR", again.response);
            Assert.Equal("E", again.approved);
            Assert.Contains("already voided", again.description);

            var badLogin = Sale("4111111111111111", "1.00");
            badLogin.password = "wrong";
            // A wrong password also comes back with approved E.
            Assert.Equal("E", transact.ProcessTransaction(badLogin).approved);
        }

        [Fact]
        public void GiftCardIsChargedAgainstItsActivatedBalance()
        {
            transact.ProcessTransaction(Sale("6035000000000001", "10.00", "ACTIVATE"));
            var partial = Sale("6035000000000001", "25.00");
            partial.allow_partial = "Yes";
            // With 10.00 activated and partial approval allowed, a 25.00 sale is approved for
            // 10.00, leaving a balance of 0.00, so the next 1.00 sale is declined.
            var reply = transact.ProcessTransaction(partial);
            Assert.Equal("Y", reply.approved);
            Assert.Equal("10.00", reply.approvedamt);
            Assert.Equal("0.00", reply.bal);
            Assert.Equal("N", transact.ProcessTransaction(Sale("6035000000000001", "1.00")).approved);
        }

        [Fact]
        public void CompletionFindsTheTransaction()
        {
            var sale = transact.ProcessTransaction(Sale("4111111111111111", "3.00"));
            var ok = transact.ProcessTransactionCompletion(new Transact.ProcessTransactionCompletionRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, gateid = int.Parse(sale.gateid), emvtags = "9F2701" });
            Assert.Equal("SUCCESS", ok.response);
            var missing = transact.ProcessTransactionCompletion(new Transact.ProcessTransactionCompletionRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, gateid = 42 });
            Assert.Equal("ERROR", missing.response);
        }

        [Fact]
        public void SurchargeAppliesToCreditCardsOnly()
        {
            var request = new Transact.GetSurchargeRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, siteid = GatewayFixture.Site, cardnumber = "4111111111111111", amount = "100.00" };
            var credit = transact.GetSurcharge(request);
            Assert.Equal("SUCCESS", credit.response);
            // For an amount of 100.00 the first card's surcharge is 3.00; the second card gets
            // 0.00.
            Assert.Equal("3.00", credit.surcharge);
            request.cardnumber = "4000051111111111";
            Assert.Equal("0.00", transact.GetSurcharge(request).surcharge);
        }

        [Fact]
        public void ConvenienceFeeComesFromTheSite()
        {
            var reply = transact.GetConvenienceFee(new Transact.GetConvenienceFeeRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, siteid = GatewayFixture.Site, cardnumber = "4111111111111111", amount = "40.00" });
            // A 40.00 sale carries a 1.50 fee and the receipt label the site defines.
            Assert.Equal("1.50", reply.conveniencefee);
            Assert.Equal("Service Fee:", reply.conveniencefee_receiptlabel);
        }

        [Fact]
        public void HealthCardAndBinCountFollowTheBinTable()
        {
            var health = transact.GetHealthCard(new Transact.GetHealthCardRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, siteid = GatewayFixture.Site, cardnumber = "6100123412341234" });
            Assert.True(health.HealthCard);
            var bins = transact.GetBINCount(new Transact.GetBINCountRequest
            { username = GatewayFixture.User, password = GatewayFixture.Password, siteid = GatewayFixture.Site, cardnumber = "4000051111111111" });
            Assert.Equal("SUCCESS", bins.response);
            // For this card the bin table holds two records, one debit and one credit.
            Assert.Equal(2, bins.NRecords);
            Assert.Equal(1, bins.DebitCount);
            Assert.Equal(1, bins.CreditCount);
        }

        [Fact]
        public void AnHttpErrorBecomesAnErrorWithTheBodyAsDescription()
        {
            var lost = new global::TaldeTo.TaldeTo { transURL = fx.Gateway.BaseUrl + "/nowhere", statsURL = fx.Gateway.BaseUrl };
            var reply = lost.Transact.ProcessTransaction(Sale("4111111111111111", "1.00"));
            // The client appends /wswebservices/transact.asmx/ProcessTransaction to transURL; the
            // failed post is reported as response Error, not the gateway's ERROR, with postfailed
            // set and the response body as description.
            Assert.Equal("Error", reply.response);
            Assert.Equal("No service at /nowhere/wswebservices/transact.asmx/ProcessTransaction", reply.description);
            Assert.True(reply.postfailed);
        }

        [Fact]
        public void AmountTextKeepsItsCents()
        {
            // Expected and input text both use the current culture, so the check holds in any
            // culture: the text of 1.15 must come back in N2 form, keeping both cents.
            Assert.Equal(1.15.ToString("N2"), Utility.safe_str_to_amount(1.15.ToString(), ""));
        }

        [Fact]
        public void ReplyFieldsUnderARootAreAllRead()
        {
            var fields = new System.Collections.Generic.Dictionary<string, string>();
            // Every child of the root lands in the dictionary under its element name, and a value
            // containing :// is kept whole.
            Utility.XMLExtractAll("<reply><url>http://host/receipt</url><id>7</id></reply>", fields, new System.Collections.Generic.List<string>());
            Assert.Equal("http://host/receipt", fields["url"]);
            Assert.Equal("7", fields["id"]);
        }
    }
}
