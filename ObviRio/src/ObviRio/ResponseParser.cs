/*
 * Turns reply strings into NorlaZa reply objects through ParseXml and SetObjectValues. The methods
 * differ in what they do when the text does not parse: Parse throws XmlException, the two list
 * parsers return empty arrays, and ParseFormReplies returns an error reply.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NorlaZa;

namespace ObviRio
{
    /// Parse XML responses in strings and use them to populate Reply types
    internal static class ResponseParser
    {
        public static T Parse<T>(string reply) where T : class, new()
        {
            var replyXml = reply.ParseXml();
            if (replyXml == null)
            {
                throw new XmlException("Failed to parse the reply");
            }

            return new T().SetObjectValues(replyXml);
        }

        public static VpnBox[] ParseVpnIds(string vpnIdsList)
        {
            var xml = vpnIdsList.ParseXml();
            if (xml == null)
            {
                // Return an empty array
                return new VpnBox[] { };
            }

            // Each direct child of the root becomes one VpnBox. The root's own name is not
            // checked.
            return xml.Elements().Select(vpnBoxElement => new VpnBox().SetObjectValues(vpnBoxElement)).ToArray();
        }

        public static VpnPinPad[] ParseVpnPinPads(string pinPadsData)
        {
            var xml = pinPadsData.ParseXml();
            if (xml == null)
            {
                // Return an empty array
                return new VpnPinPad[] { };
            }

            return xml.Elements().Select(vpnBoxElement => new VpnPinPad().SetObjectValues(vpnBoxElement)).ToArray();
        }

        public static GetFormRepliesReply ParseFormReplies(string response)
        {
            var xml = response.ParseXml();
            if (xml == null)
            {
                // Bad XML produces this error reply, with response "Error" and responsecode "2",
                // instead of an exception.
                var err = new GetFormRepliesReply();
                ((DeviceFormReplyBase)err).response = "Error";
                ((DeviceFormReplyBase)err).responsecode = "2";
                ((DeviceFormReplyBase)err).description = "Unable to parse the XML response from the VPN server";
                return err;
            }

            var  ret = new GetFormRepliesReply().SetObjectValues(xml);
            var replies = xml.Element("replies");
            if (replies != null)
            {
                // The text of each child of replies is appended after SetObjectValues has run, so
                // the list must already exist on the object. Without a replies element, the list
                // keeps whatever SetObjectValues left in it.
                ret.replies.AddRange(replies.Elements().Select(replyStr => replyStr.Value));
            }
            return ret;
        }
    }
}
