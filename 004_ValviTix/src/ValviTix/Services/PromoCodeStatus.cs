namespace ValviTix.Services
{
    /// <summary>
    /// PromoData.CodeStatus as the server sends it.
    /// </summary>
    public enum PromoCodeStatus
    {
    }
}
