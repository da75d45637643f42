namespace FileUpdater
{
    /// <summary>
    /// Major and minor number of a file's version; internal so that it does not clash with
    /// System.Version where FileUpdater's namespace is imported.
    /// </summary>
    internal class Version
    {
        #region Properties
        public int Major { get; set; }

        public int Minor { get; set; }
        #endregion

        #region Operators
        public static bool operator <(Version left, Version right)
        {
            return left.Major < right.Major || (left.Major == right.Major && left.Minor < right.Minor);
        }

        public static bool operator >(Version left, Version right)
        {
            return right < left;
        }
        #endregion
    }
}
