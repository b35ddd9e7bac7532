/*
 * Builds an unseparated S04 command from four three-digit coordinates and one clear-area
 * character.
 */
namespace GalreRo
{
    public class SetSigCapBoxArea : FormCommandBase
    {
        private new byte[] Response { get; set; }
        private new byte[] ReturnValue { get; set; }

        public SetSigCapBoxArea(string deviceModel)
        {
            // Only two model strings are recognized. Any other value leaves every command property
            // null, since SetCommandProperties is never called.
            switch (deviceModel)
            {
                case "MX915":
                    SetCommandProperties("S04", true, 10.ToString("D3"), 150.ToString("D3"), 470.ToString("D3"),
                        270.ToString("D3"), new string('0', 1));
                    break;
                case "MX925":
                    SetCommandProperties("S04", true, 105.ToString("D3"), 280.ToString("D3"), 680.ToString("D3"),
                         450.ToString("D3"), new string('0', 1));
                    break;
            }
        }

        /// <summary>
        /// D3 gives exactly three digits only for 0 to 999. For example, (10,150,470,270,'0') gives
        /// S040101504702700.
        /// </summary>
        public SetSigCapBoxArea(int startX, int startY, int endX, int endY, char clearArea) :
            base("S04", true, startX.ToString("D3"), startY.ToString("D3"), endX.ToString("D3"), endY.ToString("D3"), 
            new string(clearArea, 1))
        {
        }
    }
}
