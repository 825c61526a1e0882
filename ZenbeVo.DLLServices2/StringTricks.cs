namespace ZenbeVo
{
    public static class StringTricks
    {
        /// <summary>
        /// Return the text between the first two occurrences of the delimiter, or an empty string
        /// when the delimiter occurs fewer than two times.
        /// </summary>
        public static string ExtractBoundedSubstrings(string pstrSource, char pchrDelimiter)
        {
            int intStart = pstrSource.IndexOf(pchrDelimiter);
            int intEnd = intStart < 0 ? -1 : pstrSource.IndexOf(pchrDelimiter, intStart + 1);
            return intEnd < 0 ? string.Empty : pstrSource.Substring(intStart + 1, intEnd - intStart - 1);
        }
    }
}
