namespace TaldeTo.Devices
{
    /// <summary>
    /// Ingenico Client/Server Command Identifiers.
    /// Negative integers reserved for internal use.
    /// </summary>
    public enum CommandId {
        /// <summary>
        /// Negative members are internal events raised by this code and are never sent to a
        /// terminal. Keep new internal events negative so they cannot collide with terminal command
        /// numbers.
        /// </summary>
        Script = -8,
        SignatureUploadResult = -7,
        EMVAuthorizationResult = -6,
        AuthorizationError = -5,
        AuthorizationResult = -4,
        /// <summary>
        /// The hardware communications link has been established.
        /// (not actually an Ingenico command)
        /// </summary>
        Connected = -2,
        /// <summary>
        /// An unexpected error or onecaught exception occurred.
        /// (not actually an Ingenico command)
        /// </summary>
        Exception = -1,
        /// <summary>
        /// Offline and Online use 0 and 1, so default(CommandId) is Offline.
        /// </summary>
        Offline = 0x00,
        Online = 0x01,
        /// <summary>
        /// This Command shall be sent to the device in order to pres
        /// and request a selection of a particular Payment Type.
        /// </summary>
        PaymentType = 4,
        /// <summary>
        /// The values are not in numeric order, and numbers such as 3, 5 and 6 are left unused.
        /// Compare members by value, not by position, and never renumber an existing member.
        /// </summary>
        UnitData = 7,
        HealthStat = 8,
        CardStatus = 9,
        HardReset = 10,
        Status = 11,
        Account = 12,
        Amount = 13,
        TransactionType = 14,
        SoftReset = 15,
        Signature = 20,
        NumericInput = 21,
        ApplicationId = 22,
        FormEntry = 24,
        TermsAndConditions = 25,
        AlphaInput = 27,
        SetVariable = 28,
        GetVariable = 29,
        /// <summary>
        /// The EMV commands occupy 100 to 110, while card read, authorization and the later
        /// commands fall back to 41 and above.
        /// </summary>
        EMVTransactionInitiation = 100,
        EMVStatus = 101,
        EMVTransactionPreparationResponse = 102,
        EMVAuthorizationRequest = 103,
        EMVAuthorizationResponse = 104,
        EMVAuthorizationConfirmation = 105,
        EMVTerminate = 106,
        EMVTerminalCapabilities = 107,
        EMVSetVariables = 108,
        EMVSetTagData = 109,
        EMVGetTagData = 110,
        /// <summary>
        /// CardRead and the commands after it are declared after the EMV block but have lower
        /// numbers.
        /// </summary>
        CardRead = 41,
        Authorization = 50,
        DiscoverDevices = 58,
        /// <summary>
        /// Configuration commands are used to transfer System and Application Data 
        /// between the host and the device. The server command is used to write application 
        /// and system configuration while the client command is used to read application 
        /// and system configuration.
        /// </summary>
        ConfigurationWrite = 60,
        ConfigurationRead = 61,
        FileWrite = 62,
        UpdateFormElement = 70,
        Reboot = 97,
    }
}
