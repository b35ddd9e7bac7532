namespace DeviceFramework
{
    public enum FormControlAction
    {
        SetPropValue,
        ClearTextboxText,
        AddTextboxText,
    }

    // No Response/ First Response OK/First Response Cancel/Key Entry
    public enum FormResponseType
    {
        None,
        FirstResponse,
        KeysEntry,
    }
}
