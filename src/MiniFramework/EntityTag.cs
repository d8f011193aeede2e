namespace MiniFramework
{
    /// <summary>
    /// The entity tag "t" of the level data. The numbers are the ones the level files use and the
    /// indices of Def.EntityMapping.
    /// </summary>
    public enum EntityTag
    {
        None = 0,
        RoleAction = 1,
        SelectAction = 2
    }
}
