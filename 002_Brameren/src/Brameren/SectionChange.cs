namespace Brameren
{
    /// <summary>
    /// What happened to a section, as Dataset reports it to its subscribers: Added when a section
    /// is created (before its values are filled), Modified after a reply or push changed it,
    /// Deleted when it is removed, and Finish once after each batch (with a null section).
    /// </summary>
    public enum SectionChange
    {
        Added,
        Created,
        Deleted,
        Finish,
        Loaded,
        Modified,
        Present,
    }
}
