/*
 * Declares a callback type that receives one status string.
 */
namespace GalreRo
{
    public delegate void StatusCallback(string s);
}
