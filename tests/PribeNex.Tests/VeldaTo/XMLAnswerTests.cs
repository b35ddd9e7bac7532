/*
 * Checks how cXMLAnswer.FromProcessTransaction turns a sale request and a gateway reply into entry
 * mode, keyed flag, card type, first six digits and signature and receipt status. The From helper
 * builds both sides around a fixed 30.00 sale, so each case only varies track data, approval,
 * approved amount, the printed and signed flags and the threshold.
 */
using VeldaTo;
using Xunit;
using static TaldeTo.Transact;

namespace PribeNex.Tests.VeldaToParts
{
    public class XMLAnswerTests
    {
        private static cXMLAnswer From(string trackdata, string approved, string approvedamt, bool printed, bool signed, double threshold)
        {
            // An empty trackdata makes this a keyed sale carrying a card number; with track data
            // the card number is left empty.
            var req = new ProcessTransactionRequest { transtype = "Sale", amount = "30.00", trackdata = trackdata, cardnumber = trackdata == "" ? "4111111111111111" : "" };
            var reply = new ProcessTransactionReply { response = "Success", approved = approved, approvedamt = approvedamt, cardtype = "Visa" };
            var answer = new cXMLAnswer();
            answer.FromProcessTransaction(req, reply, printed, signed, threshold);
            return answer;
        }

        [Fact]
        public void GatewayReplyGivesEntryModeSignatureAndReceiptStatus()
        {
            var swiped = From(";4111111111111111=2512?", "Y", "30.00", true, true, 25);
            Assert.Equal("Swiped", swiped.entrymode);
            Assert.Equal("No", swiped.keyed);
            Assert.Equal("Captured", swiped.signaturestatus);
            Assert.Equal("Printed", swiped.receiptstatus);
            // The reply's "Visa" is expected back shortened to "V".
            Assert.Equal("V", swiped.cardtype);

            // A lowercase "y" is expected to count as approved: 30.00 is above the 25 threshold
            // and nothing was printed or signed, so both statuses read Needed.
            var keyed = From("", "y", "30.00", false, false, 25);
            Assert.Equal("Keyed", keyed.entrymode);
            Assert.Equal("411111", keyed.first6);
            Assert.Equal("Needed", keyed.signaturestatus);
            Assert.Equal("Needed", keyed.receiptstatus);

            // 24.99 is under the 25 threshold, so neither signature nor receipt is needed even
            // though neither happened.
            var under = From("", "Y", "24.99", false, false, 25);
            Assert.Equal("NotNeeded", under.signaturestatus);
            Assert.Equal("NotNeeded", under.receiptstatus);

            // A declined reply needs neither, even with a threshold of 0.
            var declined = From(";4111111111111111=2512?", "N", "0.00", true, true, 0);
            Assert.Equal("NotNeeded", declined.signaturestatus);
            Assert.Equal("NotNeeded", declined.receiptstatus);
        }
    }
}
