using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace RalteRen
{
    public partial class RalteRenApi
    {

    }
}
