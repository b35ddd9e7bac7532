/*
 * Holds three string lists describing a POS field setup (transaction types, visible fields and
 * read-only fields), each created empty with the object.
 */
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using TaldeTo;
using NorlaZa;
using LanbeNix;
using VelriDor;
namespace PribeNex
{
    public class cPOSFieldList
    {
        public List<string> TransTypes = new List<string>();
        public List<string> VisibleFields = new List<string>();
        public List<string> ReadOnlyFields = new List<string>();

        /// <summary>
        /// Clear runs first, then the items of each non-null argument are appended to the matching
        /// list. A null argument leaves that list empty, and the caller's list object itself is not
        /// kept.
        /// </summary>
        public cPOSFieldList(List<string> transtypes=null, List<string> visiblefields = null, List<string> readonlyfields = null)
        {
            Clear();

            if (transtypes != null) TransTypes.AddRange(transtypes);
            if (visiblefields != null) VisibleFields.AddRange(visiblefields);
            if (readonlyfields != null) ReadOnlyFields.AddRange(readonlyfields);
        }

        public void Clear()
        {
            TransTypes.Clear();
            VisibleFields.Clear();
            ReadOnlyFields.Clear();
        }


    }
}
