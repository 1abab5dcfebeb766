namespace ZALVITIA.Console
{
    /// <summary>
    /// Index kinds. A Clustered index that is not the primary key is written with Clustered().
    /// </summary>
    internal enum IndexType
    {
        Clustered = 0,
        NonClustered = 1
    }
}
