namespace ZenbeVo
{
    public static class FileNameTricks
    {
        /// <summary>
        /// Return the path with a backslash appended, unless it already ends in one.
        /// </summary>
        public static string EnsureHasTerminalBackslash(string pstrPath)
        {
            return pstrPath.EndsWith(@"\") ? pstrPath : pstrPath + @"\";
        }
    }
}
