namespace CommonProtocol {
    /// <summary>
    /// Kind of a store purchase on the server side. The client names no value: the shop views only
    /// alias the name, and their purchases go through IAP.PurchaseType.
    /// </summary>
    public enum PurchaseType {
    }
}
