namespace ValviTix.Services
{
    /// <summary>
    /// PromoData.CodeStatus as the server sends it.
    /// </summary>
    public enum PromoCodeStatus
    {
        Unknown,   // no such code
        Redeemed,  // the code's goods are given, this once
        Used,      // the code was redeemed before
    }
}
