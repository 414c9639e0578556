namespace pelnovel
{
    /// <summary>
    /// Miscellaneous helpers around the running Tekla Structures.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// Reads an advanced option of Tekla Structures.
        /// </summary>
        /// <param name="name">The name of the advanced option, e.g. XSBINPATH</param>
        /// <param name="value">Receives the option's value; left as it was when the option is not set</param>
        /// <returns>True when the option is set</returns>
        public static bool GetTeklaAdvancedOption(string name, ref string value)
        {
            return Tekla.Structures.TeklaStructuresSettings.GetAdvancedOption(name, ref value);
        }
    }
}
