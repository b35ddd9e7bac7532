/*
 * Holds ten settings read from XML, every one kept as a string, among them an active flag and
 * several enabled flags. No value is parsed or checked here, so callers compare or convert the
 * text themselves. Clear, the copy constructor and DeSerialize each touch the same ten fields; a
 * new field must be added to all three.
 */
using System.Web;

namespace TaldeTo
{
  public class cECC
  {
    public string active;
    public string date_of_birth_enabled;
    public string auth_only_enabled;
    public string phone10_enabled;
    public string service_type;
    public string imaging_check_reader;
    public string conversion_only;
    public string swipe_dl_dob_prompt_enabled;
    public string swipe_dl_dob_prompt_floor;
    public string certegy_merchant_id;

    /// <summary>
    /// Clear runs first, so with a null source every field is an empty string rather than null;
    /// with a source, all ten fields are copied as they are.
    /// </summary>
    public cECC(cECC source = null)
    {
      Clear();
      if (source != null)
      {
        active                     = source.active;
        date_of_birth_enabled      = source.date_of_birth_enabled;
        auth_only_enabled          = source.auth_only_enabled;
        phone10_enabled            = source.phone10_enabled;
        service_type               = source.service_type;
        imaging_check_reader       = source.imaging_check_reader;
        conversion_only            = source.conversion_only;
        swipe_dl_dob_prompt_enabled = source.swipe_dl_dob_prompt_enabled;
        swipe_dl_dob_prompt_floor   = source.swipe_dl_dob_prompt_floor;
        certegy_merchant_id        = source.certegy_merchant_id;
      }
    }
    public void Clear()
    {
      active                      = "";
      date_of_birth_enabled       = "";
      auth_only_enabled           = "";
      phone10_enabled             = "";
      service_type                = "";
      imaging_check_reader        = "";
      conversion_only             = "";
      swipe_dl_dob_prompt_enabled = "";
      swipe_dl_dob_prompt_floor   = "";
      certegy_merchant_id         = "";
    }

    /// <summary>
    /// Replaces all ten fields from the XML in one pass; it does not call Clear, but since every
    /// field is assigned, no earlier value survives.
    /// </summary>
    public void DeSerialize(string xml)
    {
      active                      = Utility.XMLExtract(xml, "active");
      date_of_birth_enabled       = Utility.XMLExtract(xml, "date_of_birth_enabled");
      auth_only_enabled           = Utility.XMLExtract(xml, "auth_only_enabled");
      phone10_enabled             = Utility.XMLExtract(xml, "phone10_enabled");
      service_type                = Utility.XMLExtract(xml, "service_type");
      imaging_check_reader        = Utility.XMLExtract(xml, "imaging_check_reader");
      conversion_only             = Utility.XMLExtract(xml, "conversion_only");
      swipe_dl_dob_prompt_enabled = Utility.XMLExtract(xml, "swipe_dl_dob_prompt_enabled");
      swipe_dl_dob_prompt_floor   = Utility.XMLExtract(xml, "swipe_dl_dob_prompt_floor");
      certegy_merchant_id         = Utility.XMLExtract(xml, "certegy_merchant_id");
    }
  }
}
