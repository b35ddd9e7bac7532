/*
 * Has the same fields and constructors as D30Req, declared as a separate type.
 */
using System;

namespace GalreRo
{
    public class D32Req
    {
        public Int16 ClearOrDisplayNew;
        public Int16 bShowAmountLine1;
        public string TextLine1;
        public Int16 bShowAmountLine2;
        public string TextLine2;
        public Int16 bShowAmountLine3;
        public string TextLine3;
        public Int16 bShowAmountLine4;
        public string TextLine4;

        /// <summary>
        /// Empties the four text lines; the five shorts stay zero.
        /// </summary>
        public D32Req()
        {
            TextLine1 = "";
            TextLine2 = "";
            TextLine3 = "";
            TextLine4 = "";
        }

        /// <summary>
        /// Parameters alternate the bShowAmountLine value and then the text for each line, matching
        /// field order, and are stored unchecked.
        /// </summary>
        public D32Req(Int16 clearordisplaynew, Int16 bshowamountline1, string textline1, Int16 bshowamountline2, string textline2, Int16 bshowamountline3, string textline3, Int16 bshowamountline4, string textline4)
        {
            ClearOrDisplayNew = clearordisplaynew;
            bShowAmountLine1 = bshowamountline1;
            TextLine1 = textline1;
            bShowAmountLine2 = bshowamountline2;
            TextLine2 = textline2;
            bShowAmountLine3 = bshowamountline3;
            TextLine3 = textline3;
            bShowAmountLine4 = bshowamountline4;
            TextLine4 = textline4;
        }
    }
}
