/*
 * Holds one parameter as five public string fields; Index is a string here, unlike DFSAttribute's
 * int.
 */
using System;

namespace RaldaRio.Configuration
{
    public class DFSParameter
    {
        public string Name;
        public string Description;
        public string Group;
        public string Index;
        public string Value;
    }
}
