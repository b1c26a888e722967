namespace OtherModule
{
    /// <summary>
    /// Functions of another module, called by MainNameSpace.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Adds value to sum in place.
        /// </summary>
        public static void Add(ref int sum, int value)
        {
            sum += value;
        }
    }
}
