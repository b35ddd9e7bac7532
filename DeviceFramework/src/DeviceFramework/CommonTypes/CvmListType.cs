/*
 * Parses a CVM list byte array into an ordered list of rules. After an eight-byte header, each
 * two-byte pair becomes one CvmListItem: the first byte gives the method and apply-next-rule flag,
 * the second the condition.
 */
using System.Collections.Generic;
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    internal class CvmListType
    {
        public List<CvmListItem> CvmList { get; set; }
        public bool IsInvalid { get; set; }

        public CvmListType(byte[] cvmListBytes)
        {
            // Null input, fewer than eight bytes or an odd length sets IsInvalid and leaves
            // CvmList null, so callers must check IsInvalid first.
            if (cvmListBytes == null || cvmListBytes.Length < 8 || cvmListBytes.Length % 2 != 0)
            {
                IsInvalid = true;
                return;
            }
            CvmList = new List<CvmListItem>();

            if (cvmListBytes.Length == 8)
                return; // Only X and Y values available - done.


            byte[] cvmListItemBytes = cvmListBytes.SubArray(8);
            // The even-length check keeps i + 1 in range. For example, 12 bytes give two rules,
            // taken from bytes 8-9 and 10-11.
            for (int i = 0; i < cvmListItemBytes.Length; i += 2)
                CvmList.Add(new CvmListItem
                {
                    Method = Cvm.GetCvmMethod(cvmListItemBytes[i]),
                    Condition = Cvm.GetCvmCondition(cvmListItemBytes[i + 1]),
                    IsApplyNextRule = Cvm.IsApplyNextRule(cvmListItemBytes[i])
                });
        }

        public class CvmListItem
        {
            public CvmMethodType Method { get; set; }
            public CvmConditionType Condition { get; set; }

            public bool IsApplyNextRule { get; set; } 
        }
    }
}
