namespace GarvaRio
{
    /// <summary>
    /// The online library's lists.
    /// </summary>
    public enum ArcadeTab
    {
        Newest,
        Popular
    }
}
