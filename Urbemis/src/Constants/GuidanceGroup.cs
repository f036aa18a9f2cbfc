namespace Urbemis.Constants
{
    /// <summary>
    /// The group of guidance a requested NavAction belongs to.
    /// </summary>
    public enum GuidanceGroup
    {
        None,
        Project,
        AreaSource,
        Operational,
        Construction
    }
}
