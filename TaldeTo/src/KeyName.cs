/*
 * Declares a delegate type: a parameterless factory returning a string list.
 */
using System;
using System.Collections.Generic;

namespace TaldeTo
{
    public delegate List<String> delKeyNameFactory();
}
