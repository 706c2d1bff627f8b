namespace TUpdater.CommonLibrary
{
    /// <summary>
    /// Enumériration contenant le nom des exécutables.
    /// </summary>
    public enum ProgramName
    {
        AMRetain,
        KRea,
        KReaV4,
        FoXta,
        Talren,
        Scage,
        Slake,
        AM2017,

        /// <summary>
        /// FoXtaV5 is last, after AM2017; any code relying on the numeric values depends on this
        /// order.
        /// </summary>
        FoXtaV5,
    }
}
