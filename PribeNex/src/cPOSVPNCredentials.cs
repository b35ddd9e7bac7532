/*
 * A plain holder for a username and password, both starting empty.
 */
using System;

namespace PribeNex
{
    public class cPOSVPNCredentials
    {
        public String Username = "";
        public String Password = "";

        public cPOSVPNCredentials()
        {
        }
    }
}
