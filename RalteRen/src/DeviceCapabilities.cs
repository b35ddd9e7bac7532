/*
 * A mutable set of a device's traits: model, system type, screen size, the preferred card type for
 * the magnetic reader, and feature flags such as signature capture, printing and user interaction.
 * It has no logic; each value is whatever a caller assigns.
 */
using DeviceFramework;
using static DeviceFramework.TransConfig;

namespace RalteRen
{
    internal class DeviceCapabilities
    {
        public string Model { get; set; }

        public DeviceSystemType SystemType { get; set; }

        public DeviceScreenSize ScreenSize { get; set; }

        public bool CanCaptureSignature { get; set; }

        public bool CanPrint { get; set; }

        public bool IsCombinedReader { get; set; }

        public bool CanInteractWithUser { get; set; }

        public PreferredCardType DefaultMsrPreferredCardType { get; set; }

        public bool SelectCardTypeFormUseList { get; set; }
    }
}
