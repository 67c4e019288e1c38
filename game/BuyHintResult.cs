/// <summary>
/// Outcome of HintManager.BuyHint.
/// </summary>
public enum BuyHintResult
{
    Success,
    ErrorNotEnoughCredit,
}
