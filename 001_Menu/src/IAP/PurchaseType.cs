namespace IAP
{
    /// <summary>
    /// What a real-money purchase delivers once paid.
    /// </summary>
    public enum PurchaseType
    {
        HardCurrency,
        PremiumAccount,
        OfferPack,
        Ship,
    }
}
