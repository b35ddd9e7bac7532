/*
 * Carries the username and password sent with client-level VPN requests, such as listing VPN IDs.
 */
using System.Diagnostics;

namespace ObviRio
{
    [DebuggerDisplay("username: {username}; password: {password}")]
    public class ClientCredentialsRequest
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
