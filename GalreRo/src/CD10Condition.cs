/*
 * Holds one field comparison and renders it as a text fragment.
 */
namespace GalreRo
{
    public class cD10Condition
    {
        public int FieldNumber;
        public int CompareOperator;
        public int CompareType;
        public string FieldValue;

        public cD10Condition(int fieldnumber, int compareoperator, int comparetype, string fieldvalue)
        {
            FieldNumber = fieldnumber;
            CompareOperator = compareoperator;
            CompareType = comparetype;
            FieldValue = fieldvalue;
        }

        public string AsString()
        {
            // The field number is padded to three digits, and operator and type print at least one
            // digit each; then come the value and the literal text <FS>, not the 0x1C byte, so (7,
            // 1, 2, "ABC") gives "00712ABC<FS>".
            return FieldNumber.ToString("000") + CompareOperator.ToString("0") + CompareType.ToString("0") + FieldValue + "<FS>";
        }
    }
}
