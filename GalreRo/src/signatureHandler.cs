/*
 * Drives signature capture on the PIN pad and uploads the result. UtilitySetSignatureFrame sends
 * an S04 box command, and UtilityGetSignature starts capture and waits for the S00 reply; both go
 * through serialPortHandler, whose public buffer holds the output. UtilityCollectSignature3BA then
 * strips the S02 frame prefixes from the accumulated stream into signatureUploadData, which
 * UtilitySendSignature posts through TaldeTo.Images. The collect step must run before sending, or
 * the send reports no signature data, and setupParms must run before any of them.
 */
using System;
using System.Drawing;
using System.Globalization;


namespace GalreRo
{
    public class signatureHandler
    {
        /// <summary>
        /// Passed unchanged as the upload request's filetype.
        /// </summary>
        private string verifoneFileType = "2";
        /// <summary>
        /// Set to empty at the start of each collect, filled by UtilityCollectSignature3BA, and
        /// read by UtilitySendSignature, which treats empty as nothing to upload.
        /// </summary>
        private string signatureUploadData;
        private SigPtData _sigPtData = new SigPtData();

        HALInterface.SU x;

        public signatureHandler() { verifoneFileType = "2"; }



        #region " Globals and HALInterface "
        //---- Globals and HALInterface ----
        serialPortHandler sph { get { return x.sph; } }
        msgBase mbase { get { return x.mbase; } }
        msgGlobals mglobals { get { return x.mglobals; } }
        commonCode cC { get { return x.cC; } }
        #endregion


        public void setupParms(HALInterface.SU s)
        {
            //---- Globals and HALInterface ----
            x = s;

        }

        #region " Internal Signature Functions "

        /// <summary>
        /// Starts capture with a fixed S03 command, then waits for the S00 reply. A reply beginning
        /// "S0100000" or "XEVT" is reported as USER_CANCEL, yet the reply bytes are still copied
        /// into sph.msgBufferPublic with their count. If the first command fails, its error is
        /// returned and nothing is copied.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType UtilityGetSignature()
        {
            scd915DLLBase.scd915ErrorType retVal = scd915DLLBase.scd915ErrorType.SUCCESS;

            byte[] sigBin;

            mbase.PrepBufferData();

            retVal = sph.SendAndWait("S030350081000050", string.Empty);
            if (retVal == scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                retVal = mbase.SendAndWaitForData("S00", string.Empty, out sigBin);
                mbase.PrepBufferData();

                string s = sph.BAtoStr(sigBin);

                // The length checks stop Substring from throwing on a short or empty reply.
                if ((s.Length >= 8 && s.Substring(0, 8) == ("S0100000")) || (s.Length >= 4 && s.Substring(0, 4) == "XEVT"))
                {
                    retVal = scd915DLLBase.scd915ErrorType.USER_CANCEL;
                }

                if (sigBin != null)
                {
                    Array.Resize(ref sph.msgBufferPublic, sigBin.Length);
                    Array.Copy(sigBin, sph.msgBufferPublic, sigBin.Length);
                    mglobals.bufferCountPublic = sigBin.Length;
                }
            }
            else
            {
                return retVal;
            }
            return retVal;
        }

        /// <summary>
        /// Builds "S04" plus four zero-padded three-digit coordinates and a clear flag, so corners
        /// (10,20) and (300,150) with clearFrame true give "S040100203001501".
        /// </summary>
        internal scd915DLLBase.scd915ErrorType UtilitySetSignatureFrame(scd915DLLBase.scd915SignatureEntryField sigFrame, bool clearFrame)
        {
            string strCommand = "S04";
            strCommand += sigFrame.xUpperLeft.ToString("D3");
            strCommand += sigFrame.yUpperLeft.ToString("D3");
            strCommand += sigFrame.xLowerRight.ToString("D3");
            strCommand += sigFrame.yLowerRight.ToString("D3");
            if (clearFrame)
            {
                strCommand += "1";
            }
            else
            {
                strCommand += "0";
            }

            mbase.PrepBufferData();

            return sph.SendAndWait(strCommand, string.Empty);
        }

        internal scd915DLLBase.scd915ErrorType UtilityCollectSignature3BA(string signatureDataStream)
        {
            if (mglobals.bufferCountPublic == 0)
            {
                signatureUploadData = string.Empty;
                return scd915DLLBase.scd915ErrorType.NO_SIGNATURE_DATA;
            }

            signatureUploadData = string.Empty;


            // Each S02 segment is a type character, a four-digit decimal length and data, and only
            // that many data characters are kept, so any bytes past the length are dropped:
            // "X0003ABC" followed by a trailer keeps "ABC". result[0] is the empty text before the
            // first S02 and is skipped.
            if (signatureDataStream.StartsWith("S02", StringComparison.Ordinal))
            {
                string[] s = { "S02" };
                string[] result = signatureDataStream.Split(s, StringSplitOptions.None);
                for (int i = 1; i < result.Length; i++)
                {
                    int segLen;
                    // A malformed segment returns before anything is appended, leaving
                    // signatureUploadData empty.
                    if (result[i].Length < 5 || !int.TryParse(result[i].Substring(1, 4), NumberStyles.None, CultureInfo.InvariantCulture, out segLen))
                    {
                        return scd915DLLBase.scd915ErrorType.NO_SIGNATURE_DATA;
                    }
                    result[i] = result[i].Substring(5, Math.Min(segLen, result[i].Length - 5));
                }

                for (int i = 1; i < result.Length; i++)
                {
                    signatureUploadData += result[i];
                }
            }
          

            // A stream that does not start with "S02" still returns SUCCESS with empty data, which
            // UtilitySendSignature then reports as NO_SIGNATURE_DATA.
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }
       
        /// <summary>
        /// Uploads the collected data with the given credentials and IDs. A non-blank hostUrl
        /// replaces both service URLs, and the proxy settings are passed through. The value 60 goes
        /// to UploadSignature with the request, and any response other than "SUCCESS", in any case,
        /// becomes NO_SIGNATURE_DATA.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType UtilitySendSignature(string hostUrl, string username, string password, int siteid, int gateid, bool usePreconfigProxy = false, System.Net.IWebProxy proxy = null)
        {
            scd915DLLBase.scd915ErrorType retVal= scd915DLLBase.scd915ErrorType.SUCCESS;

            if (!mbase.isInitialized)
            {
                return scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
            }

            if (signatureUploadData == string.Empty)
            {
                return scd915DLLBase.scd915ErrorType.NO_SIGNATURE_DATA;
            }

            string sigPt3BAData = signatureUploadData;

            TaldeTo.Images slimcdimg = new TaldeTo.Images();

            TaldeTo.Images.UploadSignatureRequest imgreq = new TaldeTo.Images.UploadSignatureRequest();

            imgreq.username = username;
            imgreq.password = password;
            imgreq.siteid = siteid;
            imgreq.gateid = gateid;
            imgreq.filetype = verifoneFileType;
            slimcdimg.debug = mbase.debug;
            imgreq.imagedata = sigPt3BAData;

            if (!String.IsNullOrWhiteSpace(hostUrl))
            {
                slimcdimg.transURL = hostUrl;
                slimcdimg.statsURL = hostUrl;
            }
            slimcdimg.Proxy = proxy;
            slimcdimg.UsePreconfigProxy = usePreconfigProxy;

            if (slimcdimg.UploadSignature(imgreq, 60).response.ToUpper() == "SUCCESS")
            {
                retVal = scd915DLLBase.scd915ErrorType.SUCCESS;
            }
            else
            {
                retVal = scd915DLLBase.scd915ErrorType.NO_SIGNATURE_DATA;
            }

            return retVal;
        }

        #endregion

        #region "SigPtData Subs"
        /// <summary>
        /// Within this file it is instantiated only into _sigPtData.
        /// </summary>
        private class SigPtData
        {
            public int numPoints { get; set; }
            public Point[] points { get; set; }
            public Rect bounds { get; set; }

        }

        private class Rect
        {
            public int left { get; set; }

            public int top { get; set; }

            public int right { get; set; }

            public int bottom { get; set; }
            /// <summary>
            /// Width and height are absolute differences, so swapped edges still give a positive
            /// size: left 110 and right 10 give 100.
            /// </summary>
            public int width()
            {
                return Math.Abs(left - right);

            }
            public int height()
            {
                return Math.Abs(top - bottom);

            }
        }

        #endregion
    }
    class ToDoNotes
    {
    }
}
