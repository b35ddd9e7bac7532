/*
 * Lists the ways card data can be entered, each with display text in a Description attribute;
 * values follow declaration order, so Keyed is 0 and FallbackKeyed 6.
 */
using System.ComponentModel;

namespace NorlaZa
{
    public enum EntryMode
    {
        [Description("Keyed")]
        Keyed,
        [Description("Swiped")]

        Swiped,

        [Description("Chip Read")]
        ChipRead,

        [Description("Contactless Chip")]
        ContactlessChip,

        [Description("Contactless MSR")]
        ContactlessMSR,

        [Description("Fallback Swiped")]
        FallbackSwiped,

        [Description("Fallback Keyed")]
        FallbackKeyed
    }
}
