namespace Tools.UI
{
    /// <summary>
    /// A source of badge providers. MainBadgeController builds each one once the backend is ready.
    /// </summary>
    public interface IBadgeController
    {
        void Build();
    }
}
