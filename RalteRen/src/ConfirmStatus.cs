namespace RalteRen
{
	/// <summary>
    /// Represents the status of a confirmation process. This enum is used to indicate whether a user confirmed or declined an action.
    /// </summary>
    public enum ConfirmStatus
    {
        Accepted,
        Declined,
        Cancelled,
        CancelledByAttendant,
        CardRemoved,
        Timeout,
        Error,
        None,
        ApplicationBlocked
    }
}
