namespace DraviBex.SharedLogic.Modules
{
    public enum ShopProductRestrictionType
    {
        None,
        // RestrictionParameter names a ship; the product is gone once that ship is owned.
        Ship,
    }
}
