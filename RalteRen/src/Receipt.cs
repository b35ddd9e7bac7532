using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;

using NorlaZa;

namespace RalteRen
{
    /// <summary>
    /// Class that converts an Xml Element to an print message and controls the printing flow.
    /// </summary>
    internal class Receipt
    {
        private const string StartDecoratorSuffix = "On";
        private const string EndDecoratorSuffix = "Off";

        /// <summary>
        /// Posts an asynchronous print message request based on an Xml element.
        /// </summary>
        /// <param name="deviceApi">The device API object used to communicate with the terminal.</param>
        /// <param name="ralteRenConfig">The configuration used to handle the print flow.</param>
        /// <param name="receiptElement">The Xml element to print.</param>
        /// <param name="printDouble">A value indicating whether the element needs to be printed twice.</param>
        /// <param name="log">The event logger.</param>
        /// <param name="locale">The localization data.</param>
        /// <returns>The result of the operation.</returns>
        /// <remarks>The request is sent to the POS terminal and if necessary, the terminal asks whether a duplicate should be printed.</remarks>
        public static async Task<ResultType> PrintAsync(RalteRenApi deviceApi, RalteRenConfig ralteRenConfig, XElement receiptElement, bool printDouble, ILogger log, Locale locale)
        {
            var uploadImages = new List<KeyValuePair<string, byte[]>>();

            // Rendering fills uploadImages as a side effect, so this call has to come before the
            // upload loop below.
            var receiptText = ReceiptToString(receiptElement, uploadImages);

            // An element that renders to nothing, such as an unknown tag with no children, is
            // treated as done and nothing is sent to the terminal.
            if (string.IsNullOrEmpty(receiptText))
            {
                return ResultType.Completed;
            }

            // A cut tag is appended only when the text doesn't already end with one (ignoring
            // case), so the paper is cut once and not twice.
            if (!receiptText.EndsWith("<@Cut>", StringComparison.OrdinalIgnoreCase))
            {
                receiptText += "<@Cut>";
            }

            ResultType result;

            // Images are uploaded before the print request because the receipt text only refers to
            // them by name, and the printer needs those files to be on the terminal already.
            foreach (var image in uploadImages)
            {
                log.Write("Receipt.Print: Uploading the signature image to the device.");
                result = await deviceApi.UploadFileAsync(image.Key, image.Value).ConfigureAwait(continueOnCapturedContext: false);

                if (result.IsNotCompleted)
                {
                    return result;
                }
            }

            log.Write("Receipt.Print: Printing the receipt.");
            result = await deviceApi.PrintMessageAsync(receiptText).ConfigureAwait(continueOnCapturedContext: false);

            // A failed first print never leads to the copy prompt; when no copy was requested, the
            // first print's result is returned as it is.
            if (result.IsNotCompleted || !printDouble)
            {
                return result;
            }

            log.Write("Receipt.Print: Confirming if we need to print the receipt duplicate.");
            RalteRenApi.ConfirmResponse confirm;

            // When forms are allowed, the question is asked on the terminal's form; otherwise a
            // plain Yes/No prompt is shown on the POS.
            if (ralteRenConfig.CanInteractWithUser)
            {
                confirm = await deviceApi.ConfirmUsingFormsAsync(locale.FormCancelYesNoAsk, locale.PromptPrintCopy, true, locale).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                confirm = await deviceApi.ConfirmOnPosAsync(locale.PromptPrintCopy, "", "Yes", "No").ConfigureAwait(continueOnCapturedContext: false);
            }

            if (confirm.Result.IsNotCompleted)
            {
                return confirm.Result;
            }

            // Any answer other than Accepted, including a rejection, counts as Completed, since
            // the original receipt has already been printed.
            if (confirm.ConfirmStatus != ConfirmStatus.Accepted)
            {
                log.Write("Receipt.Print: The receipt duplicate printing declined.");
                return ResultType.Completed;
            }

            log.Write("Receipt.Print: Printing the receipt duplicate.");
            // The copy reuses the same rendered text; the images are not uploaded again.
            return await deviceApi.PrintMessageAsync(receiptText).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Gets the message text of an Xml element using the receipt flow.
        /// </summary>
        /// <param name="element">The Xml element to convert.</param>
        /// <param name="uploadImages">A list to store all images that will appear in the receipt.</param>
        /// <returns>The Xml element as a string.</returns>
        private static string ReceiptToString(XElement element, List<KeyValuePair<string, byte[]>> uploadImages)
        {
            // Decorators wrap the content, so nested elements come out as properly nested markup,
            // for example a bold text gives "<@BoldOn>" + text + "<@BoldOff>".
            return
                GetElementDecorator(element, StartDecoratorSuffix) +
                GetElementContent(element, uploadImages) +
                GetElementDecorator(element, EndDecoratorSuffix);
        }

        /// <summary>
        /// Gets the text beginning or end of an Xml element.
        /// </summary>
        /// <param name="element">The Xml element.</param>
        /// <param name="suffix">The suffix used to denote the beginning or end decorator.</param>
        /// <returns>The decorator associated with the Xml element</returns>
        private static string GetElementDecorator(XElement element, string suffix)
        {
            switch (element.Name.LocalName.ToLower())
            {
                case "text":
                    return GetTextDecorator(element, suffix);

                case "image":
                    // The same bitmap tag is used on both sides, so an image element comes out as
                    // "<@Bitmap>name<@Bitmap>".
                    return "<@Bitmap>";

                case "barcode":
                    return GetBarcodeDecorator(element, suffix);

                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets the text beginning or end of an Xml text element.
        /// </summary>
        /// <param name="element">The text Xml element.</param>
        /// <param name="suffix">The suffix used to denote the beginning or end decorator.</param>
        /// <returns>The decorator associated with the text element</returns>
        private static string GetTextDecorator(XElement element, string suffix)
        {
            // The attribute name is matched without regard to case, and the first match wins when
            // there are duplicates.
            var styleAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("style", StringComparison.OrdinalIgnoreCase));

            if (styleAttribute == null)
            {
                return "";
            }

            // Unknown style values give no decorator, so the text is still printed, just without
            // styling.
            switch (styleAttribute.Value.ToLower())
            {
                case "bold":
                    return "<@Bold" + suffix + ">";

                case "double":
                    return "<@DoubleChar" + suffix + ">";

                case "bigchar":
                    return "<@BigChar" + suffix + ">";

                case "invert":
                    return "<@Reverse" + suffix + ">";

                default:
                    return "";
            }
        }
        
        /// <summary>
        /// Gets the text beginning or end of an Xml barcode element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <param name="suffix">The suffix used to denote the beginning or end decorator.</param>
        /// <returns>The decorator associated with the barcode element</returns>
        private static string GetBarcodeDecorator(XElement element, string suffix)
        {
            // Barcode settings (type, alignment, orientation, height, width) are emitted only
            // before the content; the end side gets just the closing tag.
            if (!suffix.Equals(StartDecoratorSuffix, StringComparison.OrdinalIgnoreCase))
            {
                return "<@BarCode" + suffix + ">";
            }

            return GetBarcodeDecorators(element) + "<@BarCode" + suffix + ">";
        }

        /// <summary>
        /// Gets the text beginning or end of an Xml barcode element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode element.</returns>
        private static string GetBarcodeDecorators(XElement element)
        {
            // The settings are emitted in a fixed order ahead of "<@BarCodeOn>". A missing or
            // unrecognised attribute adds nothing, so the terminal's own default applies.
            return GetBarcodeTypeDecorator(element) + GetBarcodeAlignmentDecorator(element) + GetBarcodeOrientationDecorator(element) + GetBarcodeHeightDecorator(element) + GetBarcodeWidthDecorator(element);
        }

        /// <summary>
        /// Gets the text of the barcode type Xml element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode type element</returns>
        private static string GetBarcodeTypeDecorator(XElement element)
        {
            var typeAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("type", StringComparison.OrdinalIgnoreCase));

            if (typeAttribute == null)
            {
                return "";
            }

            switch (typeAttribute.Value.ToLower())
            {
                case "code39":
                    return "<@BarCode39>";
                
                case "code128":
                    return "<@BarCode128>";
                
                case "code25":
                    return "<@BarCode25>";
                
                case "ean8":
                    return "<@BarCodeEAN8>";
                
                case "ean13":
                    return "<@BarCodeEAN13>";
                
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets the text of the barcode alignment Xml element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode alignment element</returns>
        private static string GetBarcodeAlignmentDecorator(XElement element)
        {
            var alignmentAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("align", StringComparison.OrdinalIgnoreCase));

            if (alignmentAttribute == null)
            {
                return "";
            }

            switch (alignmentAttribute.Value.ToLower())
            {
                case "center":
                    return "<@BarCodeAlignCenter>";
                
                case "left":
                    return "<@BarCodeAlignLeft>";
                
                case "right":
                    return "<@BarCodeAlignRight>";
                
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets the text of the barcode orientation Xml element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode orientation element</returns>
        private static string GetBarcodeOrientationDecorator(XElement element)
        {
            var orientationAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("orientation", StringComparison.OrdinalIgnoreCase));

            if (orientationAttribute == null)
            {
                return "";
            }

            switch (orientationAttribute.Value.ToLower())
            {
                case "horizontal":
                    return "<@BarCodeHorizontal>";
                
                case "vertical":
                    return "<@BarCodeVertical>";
                
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets the text of the barcode height Xml element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode height element.</returns>
        private static string GetBarcodeHeightDecorator(XElement element)
        {
            var heightAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("height", StringComparison.OrdinalIgnoreCase));

            if (heightAttribute == null)
            {
                return "";
            }

            int height;

            // Only whole numbers from 1 to 999 are accepted, because the tag takes exactly three
            // digits; anything else is dropped rather than sent.
            if (!int.TryParse(heightAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out height) || height <= 0 || height >= 1000)
            {
                return "";
            }

            // The value is zero-padded to three digits, for example 50 gives
            // "<@BarCodeHeight050>".
            return "<@BarCodeHeight" + height.ToString("000", CultureInfo.InvariantCulture) + ">";
        }

        /// <summary>
        /// Gets the text of the barcode width Xml element.
        /// </summary>
        /// <param name="element">The barcode Xml element.</param>
        /// <returns>The decorator associated with the barcode width element.</returns>
        private static string GetBarcodeWidthDecorator(XElement element)
        {
            var widthAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("width", StringComparison.OrdinalIgnoreCase));

            if (widthAttribute == null)
            {
                return "";
            }

            int width;

            if (!int.TryParse(widthAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out width) || width <= 0 || width >= 1000)
            {
                return "";
            }

            // The value is zero-padded to three digits, for example 7 gives "<@BarCodeWidth007>".
            return "<@BarCodeWidth" + width.ToString("000", CultureInfo.InvariantCulture) + ">";
        }

        /// <summary>
        /// Gets the text content of an Xml element or the inner Xml text content.
        /// </summary>
        /// <param name="element">The Xml element.</param>
        /// <param name="uploadImages">A list to store all images that will appear in the receipt.</param>
        /// <returns>The content of the Xml element as a string.</returns>
        private static string GetElementContent(XElement element, List<KeyValuePair<string, byte[]>> uploadImages)
        {
            // A leaf element gives its own value. For an element with children, only the child
            // elements are rendered, and any loose text between them is ignored.
            if (element.Elements().ToArray().Length == 0)
            {
                return ElementContentToString(element, uploadImages);
            }

            var builder = new StringBuilder();

            foreach (var childElement in element.Elements())
            {
                builder.Append(ReceiptToString(childElement, uploadImages));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets the text content of an Xml element.
        /// </summary>
        /// <param name="element">The Xml element.</param>
        /// <param name="uploadImages">A list to store all images that will appear in the receipt.</param>
        /// <returns>The content of the Xml element as a string.</returns>
        private static string ElementContentToString(XElement element, List<KeyValuePair<string, byte[]>> uploadImages)
        {
            switch (element.Name.LocalName.ToLower())
            {
                // the following converts escaped '\' and 'n' into '\r\n'
                case "text":
                    // A literal backslash followed by n in the markup becomes a CR LF line break
                    // for the printer.
                    return element.Value.Replace("\\n", "\r\n");

                case "barcode":
                    return element.Value;

                case "image":
                    return ImageElementToString(element, uploadImages);

                default:
                    return "";
            }
        }

        /// <summary>
        /// Converts an Xml image element into text.
        /// </summary>
        /// <param name="element">The image Xml element.</param>
        /// <param name="uploadImages">A list to store all images that will appear in the receipt.</param>
        /// <returns>The processed result.</returns>
        private static string ImageElementToString(XElement element, List<KeyValuePair<string, byte[]>> uploadImages)
        {
            var nameAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("name", StringComparison.OrdinalIgnoreCase));

            if (nameAttribute == null)
            {
                return "";
            }

            var name = nameAttribute.Value;

            // An image without a name can't be referred to, so it is left out entirely.
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }

            var data = element.Value;

            // With a name but no data, only the name is printed, which refers to an image assumed
            // to be on the terminal already; nothing is uploaded.
            if (string.IsNullOrEmpty(data))
            {
                return name;
            }

            var encodingAttribute = element.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals("encoding", StringComparison.OrdinalIgnoreCase));

            // When there is no encoding attribute, the data is read as base64.
            var encoding = encodingAttribute != null ? encodingAttribute.Value : "base64";

            var bytes = DecodeString(data, encoding);

            // Data that can't be decoded, or that decodes to nothing, drops the image rather than
            // referring to a file that was never uploaded.
            if (bytes == null || bytes.Length == 0)
            {
                return "";
            }

            bytes = ConvertToAcceptableFormat(bytes);

            // The name is the upload key. When the same name appears twice, both entries are
            // uploaded in order.
            uploadImages.Add(new KeyValuePair<string, byte[]>(name, bytes));

            return name;
        }

        /// <summary>
        /// Converts a text into a byte array using the specified encoding.
        /// </summary>
        /// <param name="data">The text.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>The decoded bytes, or null if the text could not be decoded.</returns>
        private static byte[] DecodeString(string data, string encoding)
        {
            byte[] bytes;

            switch (encoding.ToLower())
            {
                case "base64":
                    // Malformed base64 throws here instead of returning null as hex does, and that
                    // exception reaches PrintAsync's caller.
                    return Convert.FromBase64String(data);

                case "hex":
                    if (!data.TryParseHex(out bytes))
                    {
                        return null;
                    }
                    break;

                default:
                    // Any encoding other than base64 or hex (ignoring case) gives null, so the
                    // image is skipped.
                    return null;
            }

            return bytes;
        }
        /// <summary>
        /// Converts an image into a format the terminal can print.
        /// </summary>
        /// <param name="imageBytes">The image to convert.</param>
        /// <returns>The converted image bytes.</returns>
        /// <remarks>
        /// <para>The image is converted to a black&#38;white version of the image.<br />
        /// The resulting image is then stored as a BMP image.</para>
        /// </remarks>
        private static byte[] ConvertToAcceptableFormat(byte[] imageBytes)
        {
            // The decoded bytes must be an image that the converter can load as a Bitmap; both
            // intermediate images are disposed once the BMP bytes have been produced.
            using (var image = (Bitmap)DataConverters.ToImage(imageBytes))
            {
                using (var binImage = DataConverters.ToBinaryBitmap(image))
                {
                    return DataConverters.ToBmpBytes(binImage);
                }
            }
        }
    }
}
