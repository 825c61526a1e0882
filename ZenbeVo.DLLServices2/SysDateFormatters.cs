using System;

namespace ZenbeVo
{
    /// <summary>
    /// Format a DateTime by a mask of caret tokens.
    /// </summary>
    public static class SysDateFormatters
    {
        /// <summary>
        /// Replace each of the tokens ^YYYY, ^MM, ^DD, ^hh, ^mm and ^ss in the mask with the year,
        /// month, day, hour (24-hour clock), minute and second of the date, zero-padded; every
        /// other character of the mask is kept as it is.
        /// </summary>
        public static string ReformatSysDate(DateTime pdtmDate, string pstrMask)
        {
            return pstrMask.Replace("^YYYY", pdtmDate.Year.ToString("D4"))
                           .Replace("^MM", pdtmDate.Month.ToString("D2"))
                           .Replace("^DD", pdtmDate.Day.ToString("D2"))
                           .Replace("^hh", pdtmDate.Hour.ToString("D2"))
                           .Replace("^mm", pdtmDate.Minute.ToString("D2"))
                           .Replace("^ss", pdtmDate.Second.ToString("D2"));
        }
    }
}
