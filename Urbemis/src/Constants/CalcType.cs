namespace Urbemis.Constants
{
    /// <summary>
    /// The emission calculations a project can run.
    /// </summary>
    public enum CalcType
    {
        Area,
        OpVeh,
        Construction
    }
}
