/*
 * Sealed attribute for any target with two flags; construction sets AllMembers true, while
 * Conditional keeps its default false.
 */
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }

        public PreserveAttribute()
        {
            AllMembers = true;
        }
    }
}
