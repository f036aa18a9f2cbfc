namespace Urbemis.Constants
{
    /// <summary>
    /// Where the service agent's project stands.
    /// </summary>
    public enum ProjectStatus
    {
        NoProject,
        Opened,
        Created
    }
}
