/*
 * Holds two string settings, seccodes and defaultseccode. Clear empties both, the constructor
 * copies them from a given instance, and DeSerialize reads both from XML.
 */
using System.Web;

namespace TaldeTo
{
  public class cGMS
  {
    public string seccodes;
    public string defaultseccode;

    public cGMS(cGMS source = null)
    {
      Clear();
      if (source != null)
      {
        seccodes       = source.seccodes;
        defaultseccode = source.defaultseccode;
      }
    }

    public void Clear()
    {
      seccodes       = "";
      defaultseccode = "";
    }

    public void DeSerialize(string xml)
    {
      seccodes       = Utility.XMLExtract(xml, "seccodes");
      defaultseccode = Utility.XMLExtract(xml, "defaultseccode");
    }
  }

}
