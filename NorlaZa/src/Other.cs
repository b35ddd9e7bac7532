using System;

namespace NorlaZa
{
    #region Util classes
    /// <summary>
    /// Result that is successful or failed
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// IsSuccess and IsFailure are expected to be opposites.
        /// </summary>
        bool IsSuccess { get; }
        bool IsFailure { get; }
        /// <summary>
        /// Message carries the detail, typically why a failure occurred.
        /// </summary>
        string Message { get; }
    }

    /// <summary>
    /// Response, which wraps a result
    /// </summary>
    /// <typeparam name="T">Any data type</typeparam>
    public interface IResponse<out T> : IResult
    {
        T Data { get; }
    }
    #endregion

    #region Shared interfaces

    /// <summary>
    /// Information about the device make and model
    /// </summary>
    public interface IDeviceInfo
    {
        string Make { get; }
        string Model { get; }
    }

    /// <summary>
    /// Public card information
    /// </summary>
    public interface ICardPublicInfo
    {
        string Brand { get; }
        string MaskedPan { get; }
        /// <summary>
        /// Nullable because the expiry may be unknown or unavailable.
        /// </summary>
        DateTime? ExpiryDate { get; }
        /// <summary>
        /// Here the entry mode is a string, not the EntryMode enum.
        /// </summary>
        string EntryMode { get; }
        string FallbackType { get; }
    }
    #endregion



}
