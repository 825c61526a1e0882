using System;
using System.ComponentModel;
using System.Globalization;

namespace ZenbeVo.ConsoleAppAids
{
    /// <summary>
    /// Write lines to the console in a foreground and background color of their own. The converter
    /// reads a pair such as "White,DarkRed" from an application setting.
    /// </summary>
    [TypeConverter(typeof(MessageInColor.ColorPairConverter))]
    public class MessageInColor
    {
        private ConsoleColor _enmForeground,
                             _enmBackground;

        public MessageInColor(ConsoleColor penmForeground, ConsoleColor penmBackground)
        {
            _enmForeground = penmForeground;
            _enmBackground = penmBackground;
        }

        /// <summary>
        /// Write the formatted line in this instance's colors, then put the console's colors back.
        /// </summary>
        public void ColorWriteLine(string pstrFormat, params object[] pobjArgs)
        {
            ConsoleColor enmSavedForeground = Console.ForegroundColor,
                         enmSavedBackground = Console.BackgroundColor;
            Console.ForegroundColor = _enmForeground;
            Console.BackgroundColor = _enmBackground;
            Console.WriteLine(pstrFormat, pobjArgs);
            Console.ForegroundColor = enmSavedForeground;
            Console.BackgroundColor = enmSavedBackground;
        }

        /// <summary>
        /// Convert "Foreground,Background", two ConsoleColor names, into a MessageInColor.
        /// </summary>
        public class ColorPairConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext pcontext, Type ptypSource)
            {
                return ptypSource == typeof(string) || base.CanConvertFrom(pcontext, ptypSource);
            }

            public override object ConvertFrom(ITypeDescriptorContext pcontext, CultureInfo pculture, object pobjValue)
            {
                string strValue = pobjValue as string;
                if (strValue == null)
                {
                    return base.ConvertFrom(pcontext, pculture, pobjValue);
                }
                string[] astrColors = strValue.Split(',');
                return new MessageInColor((ConsoleColor)Enum.Parse(typeof(ConsoleColor), astrColors[0].Trim(), true),
                                          (ConsoleColor)Enum.Parse(typeof(ConsoleColor), astrColors[1].Trim(), true));
            }
        }
    }
}
