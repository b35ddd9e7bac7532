/*
 * Builds an unseparated S03 command from fixed-width numbers, single characters and an optional
 * file name.
 */
namespace GalreRo
{
    public class SetSigCapParams : FormCommandBase
    {
        private new byte[] Response { get; set; }
        private new byte[] ReturnValue { get; set; }

        /// <summary>
        /// With all defaults the command is S030000000000050. A null fileName adds nothing, and
        /// numbers from 0 to 999 take exactly three digits.
        /// </summary>
        public SetSigCapParams(int maxWaitBefore = 0, int maxWaitAfter = 0, char displayMode = '0', char endianness = '0',
            int resolution = 0, char savMode = '5', char saveInFlash = '0', string fileName = null) :
            base("S03", true, maxWaitBefore.ToString("D3"), maxWaitAfter.ToString("D3"), new string(displayMode, 1),
            new string(endianness, 1), resolution.ToString("D3"), new string(savMode, 1), new string(saveInFlash, 1), fileName)
        {
        }
    }
}
