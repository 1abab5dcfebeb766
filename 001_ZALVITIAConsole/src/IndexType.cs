namespace ZALVITIA.Console
{
    /// <summary>
    /// Index kinds. Only NonClustered indexes are written as indexes or unique constraints.
    /// </summary>
    internal enum IndexType
    {
        Clustered = 0,
        NonClustered = 1
    }
}
