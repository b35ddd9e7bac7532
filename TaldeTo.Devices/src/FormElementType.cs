/*
 * Form element kinds, each valued by a character code, 'T' or 'B'.
 */
namespace TaldeTo.Devices
{
    public enum FormElementType
    {
        TextField = 'T',
        Button = 'B',
    }
}
