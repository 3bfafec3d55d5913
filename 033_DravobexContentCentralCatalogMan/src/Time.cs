namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// The update intervals offered on the schedule page; the page maps each to its minutes.
    /// </summary>
    internal enum Time
    {
        T_05Minutes,
        T_10Minutes,
        T_15Minutes,
        T_30Minutes,
        T_01Hour,
        T_04Hours,
        T_08Hours,
        T_12Hours,
        T_01Day
    }
}
