/*
 * Pairs a short table number with an int record count; the empty constructor leaves both at zero.
 */
using System;

namespace GalreRo
{
    public class D16Req
    {
        public Int16 sTableNumber;
        public Int32 iNumberOfRecords;

        public D16Req()
        {
        }

        public D16Req(Int16 stablenumber, Int32 inumberofrecords)
        {
            sTableNumber = stablenumber;
            iNumberOfRecords = inumberofrecords;
        }
    }
}
