/*
 * Outcome codes passed to the NFC send and receive callbacks of IPlatformHelper.
 */
namespace BradaVik
{
    public enum NFCComminicationResult
    {
        Success,
        ErrorTimeout,
        ErrorConnectionFailed,
        ErrorInvalidDataFormat,
        ErrorUserCancelled,
        ErrorConnectionInUse,
        ErrorUnknown,
    }
}
