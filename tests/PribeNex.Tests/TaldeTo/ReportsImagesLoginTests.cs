/*
 * Runs the gateway client's report, image, receipt and login calls. Each test makes its own sale
 * through Sale and uses the returned gateid to look it up, attach and fetch a signature, or build
 * and send a receipt; the login tests read the fixed user's settings, clients and sites. Status
 * strings are compared exactly and differ in case between calls: reports, receipt sending and
 * login answer "SUCCESS" or "ERROR", while signature images and receipts answer "Success" or
 * "Error".
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using TaldeTo;
using Xunit;

namespace PribeNex.Tests.TaldeToParts
{
    public class ReportsImagesLoginTests : IClassFixture<GatewayFixture>
    {
        private readonly global::TaldeTo.TaldeTo taldeTo;
        private const string User = GatewayFixture.User, Password = GatewayFixture.Password;

        public ReportsImagesLoginTests(GatewayFixture fx)
        {
            taldeTo = fx.Client2Gateway();
        }

        /// <summary>
        /// Returns the sale's gateid as a number; int.Parse throws on a non-numeric gateid, so a
        /// refused sale fails the calling test here. The email set here is the address the receipt
        /// test expects in its email result.
        /// </summary>
        private int Sale(string card, string amount)
        {
            var request = TransactTests.Sale(card, amount);
            request.email = "ada@example.com";
            return int.Parse(taldeTo.Transact.ProcessTransaction(request).gateid);
        }

        [Fact]
        public void SearchAndDetailsReturnTheStoredTransaction()
        {
            int gateid = Sale("4111111111119876", "7.25");
            // Assert.Single needs exactly one row, so the last four digits "9876" must match this
            // sale and no other.
            var search = taldeTo.Reports.SearchTransactions(new Reports.SearchTransactionsRequest
            { username = User, password = Password, siteid = GatewayFixture.Site, cardpart = "9876" });
            Assert.Equal("SUCCESS", search.response);
            var row = Assert.Single(search.transactions);
            Assert.Equal(gateid, row.gateid);
            // A filter holding "&" stays one filter: this sale's company is empty, so nothing matches.
            Assert.Empty(taldeTo.Reports.SearchTransactions(new Reports.SearchTransactionsRequest
            { username = User, password = Password, siteid = GatewayFixture.Site, cardpart = "9876", company = "Smith & Sons" }).transactions);

            var details = taldeTo.Reports.GetTransactionDetails(new Reports.GetTransactionDetailsRequest(User, Password, gateid));
            Assert.Equal("7.25", details.transaction.amount);
            Assert.Equal("Lovelace", details.transaction.lastname);
            // Only the last four of the 16 digits come back; twelve asterisks mask the rest.
            Assert.Equal("************9876", details.transaction.cardnumber);
            Assert.Equal(User, details.transaction.clerkname);

            var otherUser = taldeTo.Reports.GetTransactionDetails(new Reports.GetTransactionDetailsRequest("clerk", "Clerk#2024", 999999));
            Assert.Equal("ERROR", otherUser.response);
        }

        [Fact]
        public void UploadedSignatureComesBackAsAnImageOfTheAskedSize()
        {
            int gateid = Sale("4111111111111111", "9.00");
            string png;
            using (var bmp = new Bitmap(60, 20))
            using (var ms = new MemoryStream())
            {
                // The Graphics is disposed before the bitmap is saved, and the base64 text is read
                // while the stream is still open.
                using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); g.DrawLine(Pens.Black, 2, 10, 58, 12); }
                bmp.Save(ms, ImageFormat.Png);
                png = Convert.ToBase64String(ms.ToArray());
            }
            var upload = taldeTo.Images.UploadSignature(new Images.UploadSignatureRequest(User, Password, GatewayFixture.Site, gateid, "PNG", png));
            Assert.Equal("SUCCESS", upload.response);

            // 120 by 40 is twice the 60 by 20 upload, so the size checks show the image comes back
            // at the asked size, not the stored one.
            var image = taldeTo.Images.GetSignatureImage(new Images.GetSignatureImageRequest(User, Password, gateid, "PNG", 120, 40, 1, false, 2, true, false));
            Assert.Equal("Success", image.response);
            Assert.Equal(120, image.image.Width);
            Assert.Equal(40, image.image.Height);

            // No signature was uploaded for gateid + 1 here; that call answers "Error" with a null
            // image.
            var none = taldeTo.Images.GetSignatureImage(new Images.GetSignatureImageRequest(User, Password, gateid + 1, "PNG", 120, 40, 1, false, 2, true, false));
            Assert.Null(none.image);
            Assert.Equal("Error", none.response);
        }

        [Fact]
        public void ReceiptIsWrittenFromTheTransactionAndSent()
        {
            int gateid = Sale("4111111111111111", "15.00");
            var receipt = taldeTo.Images.GetReceipt(new Images.GetReceiptRequest(User, Password, gateid));
            Assert.Equal("Success", receipt.response);
            Assert.Contains("Harbor Street Market", receipt.receipttext);
            Assert.Contains("AMOUNT: 15.00", receipt.receipttext);
            Assert.Contains("GATEID: " + gateid, receipt.receipttext);

            // Only the second flag is "Yes", and its result is the email result: the email goes to
            // the address Sale set.
            var sent = taldeTo.Images.SendReceipt(new Images.SendReceiptRequest(User, Password, gateid, "No", "", "Yes", "", "No", ""));
            Assert.Equal("SUCCESS", sent.response);
            Assert.Equal("SUCCESS", sent.email_result.status);
            Assert.Contains("ada@example.com", sent.email_result.info);

            // With only the first flag "Yes", the SMS result is "ERROR" while the overall response
            // stays "SUCCESS", and the untried email result has an empty status.
            var sms = taldeTo.Images.SendReceipt(new Images.SendReceiptRequest(User, Password, gateid, "Yes", "", "No", "", "No", ""));
            Assert.Equal("SUCCESS", sms.response);
            Assert.Equal("ERROR", sms.sms_result.status);
            Assert.Equal("", sms.email_result.status);
        }

        [Fact]
        public void LoginReturnsTheUsersSettingsClientsAndSites()
        {
            var settings = taldeTo.Login.GetUserSettings(User, Password);
            Assert.Equal("SUCCESS", settings.response);
            Assert.Equal("A", settings.usertype);
            Assert.True(settings.allowcredit);
            Assert.Equal(GatewayFixture.Site, settings.defaultsiteid);

            var clients = taldeTo.Login.GetUserClients(User, Password);
            // Assert.Equal on sequences also checks order: clients 1001 then 1002 here, and sites
            // 2001 then 2002 below.
            Assert.Equal(new[] { "1001", "1002" }, clients.clients.Select(c => c.clientid));

            var sites = taldeTo.Login.GetUserClientSite(User, Password, GatewayFixture.Client, 0);
            Assert.Equal(new[] { 2001, 2002 }, sites.sites.Select(s => s.siteid));
            Assert.Equal("Harbor Street Market", sites.sites[0].dba);
            // The surcharge is compared as text, so it must keep two decimals.
            Assert.Equal("3.00", sites.sites[0].surcharge_percentage);
            Assert.True(sites.sites[0].surcharge_active);
        }

        [Fact]
        public void LoginRefusesUnknownUsersAndOtherClients()
        {
            Assert.Equal("ERROR", taldeTo.Login.GetUserSettings(User, "wrong").response);
            Assert.Equal("ERROR", taldeTo.Login.GetUserClientSite("clerk", "Clerk#2024", 1002, 0).response);
        }
    }
}
