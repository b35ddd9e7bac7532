/*
 * Holds four settings as plain text: seccodes, defaultseccode, defaulttranstype and
 * popverificationonly. The constructor empties them with Clear and, when given another instance,
 * copies all four, so a null source yields empty strings.
 */
using System.Web;

namespace TaldeTo
{
  public class cGTI
  {
    public string seccodes;
    public string defaultseccode;
    public string defaulttranstype;
    public string popverificationonly;

    public cGTI(cGTI source = null)
    {
      Clear();
      if (source != null)
      {
        seccodes            = source.seccodes;
        defaultseccode      = source.defaultseccode;
        defaulttranstype    = source.defaulttranstype;
        popverificationonly = source.popverificationonly;
      }
    }

    public void Clear()
    {
      seccodes            = "";
      defaultseccode      = "";
      defaulttranstype    = "";
      popverificationonly = "";
    }

    /// <summary>
    /// Every field is reassigned from Utility.XMLExtract, so nothing from an earlier call or copy
    /// is kept.
    /// </summary>
    public void DeSerialize(string xml)
    {
      seccodes            = Utility.XMLExtract(xml, "seccodes");
      defaultseccode      = Utility.XMLExtract(xml, "defaultseccode");
      defaulttranstype    = Utility.XMLExtract(xml, "defaulttranstype");
      popverificationonly = Utility.XMLExtract(xml, "popverificationonly");
    }
  }
}
