/// <summary>
/// IAPManager's billing state; Initializing comes first, as the default read before Initialize.
/// </summary>
public enum IAPManagerState
{
    Initializing,
    Initialized,
    InitializeFailed,
}
