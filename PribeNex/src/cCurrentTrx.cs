/*
 * Holds a GateId that construction and Clear both reset to 0.
 */
namespace PribeNex
{
    using System.Windows.Forms;

    public class cCurrentTrx
    {
        public int GateId;

        public cCurrentTrx()
        {
            Clear();
        }

        public void Clear()
        {
            GateId = 0;
        }
    }
}
