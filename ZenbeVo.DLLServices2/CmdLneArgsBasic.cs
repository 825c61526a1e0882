using System;
using System.Collections.Generic;

namespace ZenbeVo.ConsoleAppAids
{
    /// <summary>
    /// Parse the process's own command line into switches and positional arguments. A switch is an
    /// argument that starts with a hyphen followed by a valid switch letter (case-sensitive); the
    /// rest of the argument is its value. Every other argument is positional.
    /// </summary>
    public class CmdLneArgsBasic
    {
        public enum ArgMatching
        {
            /// <summary>
            /// Test every argument for a named switch.
            /// </summary>
            TestAllArgsForNamedSwitch
        }

        private const char SWITCH_PREFIX = '-';

        private Dictionary<char, string> _dctSwitches = new Dictionary<char, string>();
        private List<string> _lstPositionalArgs = new List<string>();
        private int _intValidSwitchesInCmdLine;

        public CmdLneArgsBasic(char[] pachrValidSwitches, ArgMatching penmArgMatching)
        {   //  Element zero is the program itself.
            string[] astrArgs = Environment.GetCommandLineArgs();
            for (int intIndex = 1; intIndex < astrArgs.Length; intIndex++)
            {
                string strArg = astrArgs[intIndex];
                if (strArg.Length > 1 && strArg[0] == SWITCH_PREFIX && Array.IndexOf(pachrValidSwitches, strArg[1]) >= 0)
                {   //  A later occurrence of a switch replaces the value of an earlier one.
                    _dctSwitches[strArg[1]] = strArg.Substring(2);
                    _intValidSwitchesInCmdLine++;
                }
                else
                {
                    _lstPositionalArgs.Add(strArg);
                }
            }
        }

        /// <summary>
        /// Get or set a value that permits GetSwitchByName to take an empty default.
        /// </summary>
        public bool AllowEmptyStringAsDefault { get; set; }

        /// <summary>
        /// Get the number of valid switches found on the command line.
        /// </summary>
        public int ValidSwitchesInCmdLine
        {
            get { return _intValidSwitchesInCmdLine; }
        }

        /// <summary>
        /// Return the value of the named switch, or the default when the switch is absent or has
        /// no value.
        /// </summary>
        public string GetSwitchByName(char pchrSwitchName, string pstrDefault)
        {
            if (string.IsNullOrEmpty(pstrDefault) && !AllowEmptyStringAsDefault)
            {
                throw new ArgumentException(DLLServices2.Properties.Resources.ERRMSG_EMPTY_DEFAULT_NOT_ALLOWED, "pstrDefault");
            }
            string strValue;
            if (_dctSwitches.TryGetValue(pchrSwitchName, out strValue) && strValue.Length > 0)
            {
                return strValue;
            }
            return pstrDefault;
        }

        /// <summary>
        /// Return true when the named switch is on the command line.
        /// </summary>
        public bool GetBooleanSwitchByName(char pchrSwitchName)
        {
            return _dctSwitches.ContainsKey(pchrSwitchName);
        }

        /// <summary>
        /// Return the positional argument at the position, counted from 1, or an empty string
        /// when there is none there.
        /// </summary>
        public string GetArgByPosition(int pintPosition)
        {
            if (pintPosition > 0 && pintPosition <= _lstPositionalArgs.Count)
            {
                return _lstPositionalArgs[pintPosition - 1];
            }
            return string.Empty;
        }
    }
}
