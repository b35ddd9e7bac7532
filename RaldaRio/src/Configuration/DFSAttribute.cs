/*
 * Attribute for properties only, tagging each one with an integer index, a description and a
 * minimum RBA string.
 */
using System;

namespace RaldaRio.Configuration
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DFSAttribute : Attribute
    {
        public int Index { get; set; }
        public string Description { get; set; }
        public string MinRBA { get; set; }
    }
}
