/*
 * Holds two string settings, merchantid and transtype, read from XML. The constructor starts from
 * empty strings and, given another instance, copies both values from it.
 */
using System.Web;

namespace TaldeTo
{
  public class cCER
  {
    public string merchantid;
    public string transtype;

    public cCER(cCER source = null)
    {
      Clear();
      if (source != null)
      {
        merchantid = source.merchantid;
        transtype  = source.transtype;
      }
    }
    public void Clear()
    {
      merchantid = "";
      transtype  = "";
    }

    public void DeSerialize(string xml)
    {
      merchantid = Utility.XMLExtract(xml, "merchantid");
      transtype  = Utility.XMLExtract(xml, "transtype");
    }
  }
}
