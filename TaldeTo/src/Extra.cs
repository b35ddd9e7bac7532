/*
 * Sends get and set requests for extra records as HTTP form posts to statsURL plus a fixed path,
 * and turns the XML answers into reply objects. The request classes build the URL-encoded body.
 * The reply classes read the status fields and, on SUCCESS, the datablock. Connection settings
 * live on a Parent TaldeTo that the properties create on first use, so Extra objects given the
 * same Parent share URLs, proxy and debug flag. Each call makes a fresh reply, copies raw traffic
 * only in debug mode, and skips XML parsing when the transport status is not SUCCESS.
 */
using System;
using System.Net;
using System.Web;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace TaldeTo
{
  // ===================================================================================
  // Extra object
  // ===================================================================================
  public class Extra
  {
    /// <summary>
    /// Shared configuration. It stays null until a property below is read or written, which then
    /// creates a new TaldeTo; assign it first to share settings with other objects.
    /// </summary>
    public TaldeTo Parent;

    /// <summary>
    /// Each of these properties creates Parent when it is null, so neither reading nor writing
    /// fails on a missing parent; a write changes the Parent, and so every object holding that
    /// Parent.
    /// </summary>
    public string transURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.transURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.transURL = value; } }
    public string statsURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.statsURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.statsURL = value; } }
    public IWebProxy Proxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.Proxy;   } set { if (Parent == null) Parent = new TaldeTo(); Parent.Proxy   = value; } }
    public bool UsePreconfigProxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.UsePreconfigProxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.UsePreconfigProxy = value; } }
    public bool debug { get { if (Parent == null) Parent = new TaldeTo(); return Parent.debug; } set { if (Parent == null) Parent = new TaldeTo(); Parent.debug = value; } }

    // Inner helper objects
    public class GetExtraRequest
    {
      public string   username;
      public string   password;
      public int      clientid;
      public int      siteid;
      public int      gateid;
      public string   extrakey;
      
      public GetExtraRequest()
      {
        username   ="";
        password   ="";
        clientid    = 0;
        siteid      = 0;
        gateid      = 0;
        extrakey   = "";
      }
      /// <summary>
      /// Builds the form body with keys in a fixed order, username first and extrakey last; every
      /// value, the numeric ids after ToString, goes through Utility.UrlEncode.
      /// </summary>
      internal string Serialize()
      {
        string bp = "";
        bp += "username="   +Utility.UrlEncode(this.username);
        bp += "&password="  +Utility.UrlEncode(this.password);
        bp += "&clientid="  +Utility.UrlEncode(this.clientid.ToString());
        bp += "&siteid="    +Utility.UrlEncode(this.siteid.ToString());
        bp += "&gateid="    +Utility.UrlEncode(this.gateid.ToString());
        bp += "&extrakey="  +Utility.UrlEncode(this.extrakey);
        return bp;
      }
    }
    public class SetExtraRequest
    {
      public string username;
      public string password;
      public int    clientid;
      public int    siteid;
      public int    gateid;
      public string extrakey;
      /// <summary>
      /// Extra key/value pairs sent after the fixed fields; it starts empty, so a request without
      /// user fields sends only the six fixed pairs.
      /// </summary>
      public Dictionary<string,string> userfields;
      
      public SetExtraRequest()
      {
        username   = "";
        password   = "";
        clientid   = 0;
        siteid     = 0;
        gateid     = 0;
        extrakey   = "";
        userfields = new Dictionary<string, string>();
      }
      internal string Serialize()
      {
        string bp = "";
        bp += "username="   +Utility.UrlEncode(this.username);
        bp += "&password="  +Utility.UrlEncode(this.password);
        bp += "&clientid="  +Utility.UrlEncode(this.clientid.ToString());
        bp += "&siteid="    +Utility.UrlEncode(this.siteid.ToString());
        bp += "&gateid="    +Utility.UrlEncode(this.gateid.ToString());
        bp += "&extrakey="  +Utility.UrlEncode(this.extrakey);
        // Only the value is encoded; the key is written as given, so it must already be form-safe.
        // Pairs follow dictionary enumeration order, and a key such as gateid is sent as a second
        // pair beside the fixed one.
        foreach (var keypair in this.userfields)
          bp += "&" + keypair.Key + "=" + Utility.UrlEncode(keypair.Value);
        return bp;
      }
    }
    public class GetExtraReply
    {
      public string response  ;
      public string responsecode;
      public string description;
      public string responseurl;
      public int   gateid       ;
      public int extraid        ;
      public string extrakey    ;
      /// <summary>
      /// Filled from the datablock entries other than extraid when the reply is SUCCESS; otherwise
      /// it stays empty.
      /// </summary>
      public Dictionary<string,string> userfields   ;
      /// <summary>
      /// senddata and recvdata hold the raw request and response text and are set only when debug
      /// is on.
      /// </summary>
      public string senddata;   
      public string recvdata;   
      
      public GetExtraReply()
      {
        Clear();
      }
      /// <summary>
      /// Resets every field; userfields gets a new dictionary instead of being emptied, so a
      /// dictionary taken from this reply earlier keeps its entries.
      /// </summary>
      public void Clear()
      {
        response      = "";
        responsecode  = "";
        description   = "";
        responseurl   = "";
        gateid        = 0;
        extraid       = 0;
        extrakey      = "";
        userfields    = new Dictionary<string, string>();
        senddata      ="";
        recvdata      ="";
      }
      /// <summary>
      /// The status fields are read in every case; the datablock is read only when response equals
      /// SUCCESS ignoring case, so a failed call leaves extraid at 0 and userfields untouched.
      /// </summary>
      internal void Deserialize(string xml)
      {
        this.response     =Utility.XMLExtract(xml, "response");
        this.responsecode =Utility.XMLExtract(xml, "responsecode");
        this.description  =Utility.XMLExtract(xml, "description");
        this.responseurl  =Utility.XMLExtract(xml, "responseurl");
        if (this.response.ToUpper()=="SUCCESS")
        {   
          string datablock = Utility.XMLExtract(xml, "datablock");
          this.extraid     = Utility.XMLExtractI(datablock, "extraid");
          // Upper-cased names of the entries read explicitly, here only extraid, passed to
          // Utility.XMLExtractAll along with userfields.
          List<string> alreadyhandled = new List<string>();
          alreadyhandled.Add("extraid".ToUpper());
          Utility.XMLExtractAll(datablock, this.userfields, alreadyhandled);
        }
      }
    }
    public class SetExtraReply
    {
      public string response      ;
      public string responsecode  ;
      public string description  ;
      public string responseurl  ;
      public int   extraid;
      public string senddata;   
      public string recvdata;   
      
      public void  Clear()
      {
        response      = "";
        responsecode  = "";
        description  = "";
        responseurl  = "";
        extraid       =0;
        senddata      ="";
        recvdata      ="";
      }
      
      public SetExtraReply()
      {
        Clear();
      }

      /// <summary>
      /// Same status handling as GetExtraReply.Deserialize, but only extraid is taken from the
      /// datablock and any other entries are ignored.
      /// </summary>
      internal void DeSerialize(string xml)
      {
       this.response      =Utility.XMLExtract(xml, "response");
       this.responsecode  =Utility.XMLExtract(xml, "responsecode");
       this.description   =Utility.XMLExtract(xml, "description");
       this.responseurl   =Utility.XMLExtract(xml, "responseurl");
       if (this.response.ToUpper()=="SUCCESS")
       {   
        string datablock = Utility.XMLExtract(xml, "datablock");
        this.extraid      = Utility.XMLExtractI(datablock, "extraid");
       }
      }
    }
    // ===============================================================================
    // External interface calls
    // ===============================================================================

    public Extra(){}
    /// <summary>
    /// Setting debug here creates the Parent, because the property needs one.
    /// </summary>
    public Extra(bool Debug)
    {
      debug       = Debug;
    }
    public Extra(string transurl, string statsurl)
    {
      this.transURL = transurl;
      this.statsURL = statsurl;
    }
    /// <summary>
    /// Paths appended to statsURL by the calls below; neither call uses transURL.
    /// </summary>
    internal string SetExtraBaseUrl  = "/wswebservices/setextra.asp";
    internal string GetExtraBaseUrl = "/wswebservices/getextra.asp";
    
    /// <summary>
    /// Posts the serialized request and returns a new reply; timeout, 60 by default, goes to
    /// Utility.HttpPost unchanged. Two SUCCESS checks apply: one on the transport status here and
    /// one on the XML response inside Deserialize.
    /// </summary>
    public GetExtraReply GetExtra(GetExtraRequest request, int timeout=60)
    {
      GetExtraReply reply = new GetExtraReply();
      
      string baseurl = statsURL + GetExtraBaseUrl;
      string data = request.Serialize();
      HttpPostReply httpreply = Utility.HttpPost(baseurl, data, timeout, Proxy, UsePreconfigProxy);
      
      if (debug)
      {
        reply.senddata = httpreply.senddata;
        reply.recvdata = httpreply.recvdata;
      }
      // The status is trimmed and upper-cased, so " success " passes. On any other value the
      // transport's status fields are copied and recvdata is not parsed.
      if (httpreply.response.Trim().ToUpper()!="SUCCESS")
      {
        reply.response     =httpreply.response    ;
        reply.responsecode =httpreply.responsecode;
        reply.description  =httpreply.description ;
        reply.responseurl  =httpreply.responseurl ;
        return reply;
      }
      reply.Deserialize(httpreply.recvdata);
      return reply;
    }
    /// <summary>
    /// Same steps as GetExtra but awaits Utility.HttpPostAsync; a change to either of these two
    /// methods needs the same change in the other.
    /// </summary>
    public async Task<GetExtraReply> GetExtraAsync(GetExtraRequest request, int timeout=60)
    {
      GetExtraReply reply = new GetExtraReply();
      
      string baseurl = statsURL + GetExtraBaseUrl;
      string data = request.Serialize();
      HttpPostReply httpreply = await Utility.HttpPostAsync(baseurl, data, timeout, Proxy, UsePreconfigProxy);

      if (debug)
      {
        reply.senddata = httpreply.senddata;
        reply.recvdata = httpreply.recvdata;
      }
      if (httpreply.response.Trim().ToUpper()!="SUCCESS")
      {
        reply.response     =httpreply.response    ;
        reply.responsecode =httpreply.responsecode;
        reply.description  =httpreply.description ;
        reply.responseurl  =httpreply.responseurl ;
        return reply;
      }
      reply.Deserialize(httpreply.recvdata);
      return reply;
    }
    /// <summary>
    /// Same flow as GetExtra against SetExtraBaseUrl; the request's userfields are sent, and on
    /// success the reply carries only the extraid.
    /// </summary>
    public SetExtraReply SetExtra(SetExtraRequest request, int timeout=60)
    {
      SetExtraReply reply = new SetExtraReply();
      
      string baseurl = statsURL + SetExtraBaseUrl;
      string data = request.Serialize();

      HttpPostReply httpreply = Utility.HttpPost(baseurl, data, timeout, Proxy, UsePreconfigProxy);
      
      if (debug)
      {
        reply.senddata = httpreply.senddata;
        reply.recvdata = httpreply.recvdata;
      }
      if (httpreply.response.Trim().ToUpper()!="SUCCESS")
      {
        reply.response     =httpreply.response    ;
        reply.responsecode =httpreply.responsecode;
        reply.description  =httpreply.description ;
        reply.responseurl  =httpreply.responseurl ;
        return reply;
      }
      reply.DeSerialize(httpreply.recvdata);
      return reply;
    }
    /// <summary>
    /// Async twin of SetExtra that awaits Utility.HttpPostAsync; keep both in step.
    /// </summary>
    public async Task<SetExtraReply> SetExtraAsync(SetExtraRequest request, int timeout=60)
    {
      SetExtraReply reply = new SetExtraReply();
      
      string baseurl = statsURL + SetExtraBaseUrl;
      string data = request.Serialize();

      HttpPostReply httpreply = await Utility.HttpPostAsync(baseurl, data, timeout, Proxy, UsePreconfigProxy);
      
      if (debug)
      {
        reply.senddata = httpreply.senddata;
        reply.recvdata = httpreply.recvdata;
      }
      if (httpreply.response.Trim().ToUpper()!="SUCCESS")
      {
        reply.response     =httpreply.response    ;
        reply.responsecode =httpreply.responsecode;
        reply.description  =httpreply.description ;
        reply.responseurl  =httpreply.responseurl ;
        return reply;
      }
      reply.DeSerialize(httpreply.recvdata);
      return reply;
    }
  }
}
