using System;
using System.IO;
using System.Reflection;

using ZenbeVo;
using ZenbeVo.ApplicationHelpers;
using ZenbeVo.ConsoleAppAids;

namespace Date2FN
{
    class Program
    {
        #region Constants

        /// <summary>
        /// These letters are the only switches the parser accepts; s_achrValidSwitches must list
        /// every one used below.
        /// </summary>
        private const char SW_FILESPEC = 'f',
                           SW_FILEPATH = 'p',
                           SW_OUTPUT = 'o',
                           SW_MASK = 'm',
                           SW_READ_ONLY = 'r',
                           SW_RECURSE = 's',
                           SW_UQ_FILESPEC = 'u';
        /// <summary>
        /// These codes index s_astrErrorMessages, so each array entry must stay at the position of
        /// its code; entry 0 sits in slot zero.
        /// </summary>
        private const int ERR_RUNTIME = 1,
                          ERR_FILENAME_MISSING = 2,
                          ERR_FNF = 3,
                          ERR_NAME_COLLISION = 4;

        #endregion // Constants

        #region Enumerations

        /// <summary>
        /// Define the output format.
        /// </summary>
        private enum OutputFormat
        {
            /// <summary>
            /// Produce verbose output.  Report confirmation of every action.
            /// </summary>
            Verbose,
            /// <summary>
            /// Produce terse output, describing mostly file names.
            /// </summary>
            Terse,
            /// <summary>
            /// Suppress normal output, including confirmation of success.  This option causes
            /// the process to send a return code and terminate.
            /// </summary>
            None,
            /// <summary>
            /// A synonym for the None format.
            /// </summary>
            Quiet = None,
            /// <summary>
            /// Single letter synonym for Verbose.
            /// </summary>
            V = Verbose,
            /// <summary>
            /// Single letter synonym for Terse.
            /// </summary>
            T = Terse,
            /// <summary>
            /// Single letter synonym for None.
            /// </summary>
            N = None,
            /// <summary>
            /// Single letter synonym for Quiet.
            /// </summary>
            Q = None
        }

        #endregion // Enumerations

        #region Private Static Fields

        #region Static Program Infrastructure Objects

        private static ApplicationInstance s_theApp;

        #endregion // Static Program Infrastructure Objects

        #region Application error messages
        /// <summary>
        /// An array of strings that contains standard text messages that many programs
        /// use in a standard set of error situations.
        /// </summary>
        private static string[] s_astrErrorMessages = {
            "This program NEVER returns exit code zero.",
            "A run-time exception has occurred.",
            "Name of file to process was omitted.",
            "Specified file not found or inaccessible.",
            "The proposed NEW file name is already in use."
        };
        #endregion // Application error messages

        #region Command Line Parameter Switches
        /// <summary>
        /// Recursion and unqualified file specs are accepted here but only reported, not carried
        /// out.
        /// </summary>
        private static char[] s_achrValidSwitches = {
                                                        SW_FILESPEC,
                                                        SW_FILEPATH,
                                                        SW_OUTPUT,
                                                        SW_MASK,
                                                        SW_READ_ONLY,
                                                        SW_RECURSE,
                                                        SW_UQ_FILESPEC
                                                    };
        #endregion // Command Line Parameter Switches

        #endregion // Private Static Fields

        #region Main Line

        static void Main(string[] args)
        {   //  Parse the command line parameter information.
            CmdLneArgsBasic cmdArgs = new CmdLneArgsBasic(s_achrValidSwitches, //  Define the valid switches.
                                                          CmdLneArgsBasic.ArgMatching.TestAllArgsForNamedSwitch)
            {
                AllowEmptyStringAsDefault = true
            };

            //  Load the default instance of the ZenbeVo.ApplicationHelpers.ApplicationInstance helper class
            //  that is the foundation for most command line programs.
            s_theApp = ApplicationInstance.GetTheSingleInstance();
            // Stack traces are not captured, so reported exceptions show only their messages.
            s_theApp.AppExceptionLogger.AppStackTraceDisposition = ExceptionLogger.StackTraceDisposition.DoNotCapture;
            s_theApp.AppExceptionLogger.EventLoggingState = ExceptionLogger.RecordinEventLog.Yes;
            s_theApp.AppExceptionLogger.ErrorMessageColors = GetErrMsgColorsFromAppConfig();
            s_theApp.LoadErrorMessageTable(s_astrErrorMessages);
            string strOutputConstraintErrorMsg = null;
            // Output format is decided first because it controls whether the banner and every
            // later message are printed.
            OutputFormat enmOutputFormat = SetOutputFormat(cmdArgs, ref strOutputConstraintErrorMsg);
            if (enmOutputFormat != OutputFormat.None)
            {   //  Display the banner unless output is suppressed.
                s_theApp.DisplayBOJMessage();
            }
            // The invalid-format message is printed even with output suppressed, since a bad value
            // falls back to Verbose rather than None.
            if (!string.IsNullOrEmpty(strOutputConstraintErrorMsg))
            {   //  There was an error interpreting the output format data,
                //  which defaulted to verbose, and being as fundamental as
                //  it is, it gets to be reported early.
                Console.WriteLine(strOutputConstraintErrorMsg);
            }

            string strFilePath = null;
            string strOriginalFileName = SetOriginalFileName(cmdArgs, ref strFilePath);
            // ErrorExit ends the process, so the code below always has a nonempty name.
            if (string.IsNullOrEmpty(strOriginalFileName))
            {   //  Note that if the file path is not supplied, we default
                //  to the the current directory, and presume that the source
                //  is there.  If we don't find it, we'll return not found.
                s_theApp.ErrorExit(ERR_FILENAME_MISSING);
            }
            if (enmOutputFormat != OutputFormat.None)
            {   //  Report the original file name.
                Console.WriteLine(Properties.Resources.MSG_FILE_TO_PROCESS, strOriginalFileName);
            }

            #region Look for remaining value switches, and set defaults that the following code depends upon if the switches aren't there.
            string strMask = cmdArgs.GetSwitchByName(SW_MASK, Date2FN.FileNameSuffixEngine.DEFAULT_DATE_FORMAT_MASK);
            bool fSetReadOnly = cmdArgs.GetBooleanSwitchByName(SW_READ_ONLY),
                 fRecurse = cmdArgs.GetBooleanSwitchByName(SW_RECURSE),
                 fParseWildcards = cmdArgs.GetBooleanSwitchByName(SW_UQ_FILESPEC);
            #endregion // Look for remaining value switches, and set defaults that the following code depends upon if the switches aren't there.

            #region Output Verbose Feedback
            if (OutputFormat.Verbose == enmOutputFormat)
            {   //  Or skip verbose output altogether.
                if (!string.IsNullOrEmpty(strFilePath) && strFilePath != Environment.CurrentDirectory)
                {   //  Output the name of the source file directory, if it's not absent or
                    //  identical to the current directory, for understandability.
                    Console.WriteLine(Properties.Resources.MSG_FILEPATH, strFilePath);
                }
                Console.WriteLine(Properties.Resources.MSG_TIMESTAMP_MASK, SysDateFormatDisp(strMask));
                Console.WriteLine(Properties.Resources.MSG_FLAG_AS_READ_ONLY, fSetReadOnly);
                Console.WriteLine(Properties.Resources.MSG_RECURSE_FLAG, fRecurse);
                Console.WriteLine(Properties.Resources.MSG_UQ_FILESPEC_FLAG, fParseWildcards);
                if (fRecurse)
                {   //  Recursion has NOT been implemented.
                    Console.WriteLine(Properties.Resources.MSG_FEATURE_NOT_IMPLEMENTED, Properties.Resources.MSG_RECURSION_NOT_IMPLEMENTED);
                }
            }
            #endregion // Output Verbose Feedback

            // Wildcard specs exit with the file-not-found code 3, not a code of their own.
            if (FileSpecIsWildcard(strOriginalFileName))
            {   //  Wildcards have NOT been implemented, so we return exit code 3.
                if (enmOutputFormat != OutputFormat.None)
                {
                    Console.WriteLine(Properties.Resources.MSG_FEATURE_NOT_IMPLEMENTED, Properties.Resources.MSG_WILDCARDS_NOT_IMPLEMENTED);
                }
                ExitWithError(enmOutputFormat, ERR_FNF);
            }

            //  Complete the pre-conditional processing, and launch the worker instance.
            try
            {   //  This class pre-computes the new file name.
                FileNameSuffixEngine worker = new FileNameSuffixEngine(strOriginalFileName, strMask);
                if (enmOutputFormat != OutputFormat.None)
                {
                    // A missing source is reported here but not acted on; the switch below turns
                    // it into exit code 3.
                    if (worker.OriginalFileStatus == FileNameSuffixEngine.FileStatus.FileNotFound)
                    {   //  Report not finding the original file before attempting the rename,
                        //  and then carry on to the rename operation and its interpretation.
                        s_theApp.AppExceptionLogger.ErrorMessageColors.ColorWriteLine(Properties.Resources.MSG_FILE_NOT_FOUND, strOriginalFileName, Environment.NewLine);
                    }
                    else
                    {   //  Confirm that we found the file to be renamed, and display the new name.
                        Console.WriteLine(Properties.Resources.MSG_NEW_FILENAME, worker.NewFileName);
                    }
                }
                // Only FileExists leads to a rename; the other cases exit with an error code, and
                // any status not listed throws into the catch below.
                switch (worker.OriginalFileStatus)
                {
                    case Date2FN.FileNameSuffixEngine.FileStatus.FileExists:
                        //  Perfect, there's a file by the original name and while
                        //  we already know that nothing's there by the target name,
                        //  we need to express the intent, for the following one-liner:
                        //  Everything else is post processing.
                        worker.Rename(fSetReadOnly);
                        break;
                    // The break after ExitWithError is reached only if NormalExit returns.
                    case Date2FN.FileNameSuffixEngine.FileStatus.FileNotFound:
                        //  The not found message was already reported; kill the
                        //  process with a RC of 3.
                        ExitWithError(enmOutputFormat, ERR_FNF);
                        break;
                    case Date2FN.FileNameSuffixEngine.FileStatus.NewNameTaken:
                        //  Report the name collision, add a terminal newline, echo
                        //  the new file name, and kill the process with a RC of 4.
                        s_theApp.AppExceptionLogger.ErrorMessageColors.ColorWriteLine(Properties.Resources.MSG_NEW_NAME_TAKEN, worker.NewFileName, Environment.NewLine);
                        ExitWithError(enmOutputFormat, ERR_NAME_COLLISION);
                        break;
                    default:
                        throw new Exception(string.Format(Properties.Resources.MSG_INTERNAL_ERROR_ORIGINAL_FILE_STATUS, worker.OriginalFileStatus));
                }//  End of switch block on compound condition.
            }
            catch (Exception exc)
            {   //  When all else fails, DRAT!
                // The exception is logged and its message printed before exiting with code 1;
                // File.Move and ReadOnlySet failures also land here.
                s_theApp.AppExceptionLogger.ReportException(exc, MethodInfo.GetCurrentMethod().Name);
                Console.WriteLine(exc.Message);
                ExitWithError(enmOutputFormat, ERR_RUNTIME);
            }//  End of the try block surrounding the file rename operation.
            // Quiet mode returns the status code without pausing; the other modes display it and
            // pause first, just as ExitWithError does.
            if (enmOutputFormat == OutputFormat.None)
            {
                s_theApp.NormalExit(ApplicationInstance.NormalExitAction.ProcessReturnCode);
            }
            else
            {
                s_theApp.NormalExit(ApplicationInstance.NormalExitAction.DisplayAndPauseThenReturn);
            }
        }//  static void Main (string[] args)
        #endregion // Main Line

        /// <summary>
        /// Every error exit goes through here so that the pause behaviour matches the chosen output
        /// format.
        /// </summary>
        private static void ExitWithError(OutputFormat penmOutputFormat, uint puintStatusCode)
        {
            if (penmOutputFormat == OutputFormat.None)
            {
                s_theApp.NormalExit(puintStatusCode, ApplicationInstance.NormalExitAction.ProcessReturnCode);
            }
            else
            {
                s_theApp.NormalExit(puintStatusCode, ApplicationInstance.NormalExitAction.DisplayAndPauseThenReturn);
            }
        }

        private static bool FileSpecIsWildcard(string pstrFileSpec)
        {   //  Report whether the supplied string contains either a question mark or asterisk,
            //  the two file system wildcard characters recognized by all features of Windows.
            if (string.IsNullOrEmpty(pstrFileSpec))
            {   //  Reject empty strings out of hand, because they can never contain wildcards.
                return false;
            }
            // Only '?' and '*' count; other characters that are invalid in a name pass through to
            // the rename.
            if (0<= pstrFileSpec.IndexOf("?"))
            {   //  Return true when the string contains a question mark wildcard.
                return true;
            }
            if (0 <= pstrFileSpec.IndexOf("*"))
            {   //  Return true when the string contains an asterisk wildcard
                return true;
            }
            //  Hence, the string is free of wildcards, so we can stop looking.
            return false;
        }//  private static bool FileSpecIsWildcard (string pstrFileSpec)
        
        private static MessageInColor GetErrMsgColorsFromAppConfig()
        {   //  Use the error message colors from the application settings, falling back
            //  to the current console colors when the setting is unavailable.
            if (Properties.Settings.Default.ErrorMessageColors == null)
            {   //  The setting is missing, so use the console colors.
                // This is the fallback when the setting is null, so error text appears in the
                // console's current colors.
                return new MessageInColor(Console.ForegroundColor, Console.BackgroundColor);
            }
            else
            {   //  Use the configured colors.
                return Properties.Settings.Default.ErrorMessageColors;
            }
         }

        private static string SetOriginalFileName(CmdLneArgsBasic pcmdArgs, ref string pstrFilePath)
        {   //  Recognize multiple sources for the original path and file name.
            // The -f switch wins; without it, the first positional argument is used.
            string strFileName = pcmdArgs.GetSwitchByName(SW_FILESPEC, pcmdArgs.GetArgByPosition(1));

            if (string.IsNullOrEmpty(strFileName))
            {   //  No file name was supplied.
                return string.Empty;
            }
            else if (string.Empty == Path.GetDirectoryName(strFileName))
            {   //  Get the file path, and if it's defaulted to empty space, overwrite
                //  it with current directory, and assume reliance upon the default.
                pstrFilePath = pcmdArgs.GetSwitchByName(SW_FILEPATH, Environment.CurrentDirectory);
                // A -p equal to the current directory leaves the name bare, so the verbose path
                // line in Main is skipped.
                if (pstrFilePath == Environment.CurrentDirectory)
                {   //  Return the bare file name.
                    return strFileName;
                }
                else
                {   //  Return the complete target.
                    return Path.Combine(pstrFilePath, strFileName);
                }
            }
            else
            {   //  Return the full file name and path directly.
                return strFileName;
            }
        }//  private static string SetOriginalFileName (CmdLneArgsBasic pcmdArgs, ref string pstrFilePath)

        private static OutputFormat SetOutputFormat(CmdLneArgsBasic pcmdArgs, ref string pstrDeferredMessage)
        {   //  The valid output formats are V for verbose, T for terse, and N or Q for none, quiet nothing.
            //  Enum.Parse accepts both the full names and the single letter synonyms.
            OutputFormat enmOutputFormat = OutputFormat.Verbose;
            try
            {
                // With no valid switches at all, Verbose is kept without parsing.
                if (0 < pcmdArgs.ValidSwitchesInCmdLine)
                {   //  Works only if the output format switch is present.
                    // Enum.Parse ignores case and accepts the letter synonyms, so 'q' and 'n' both
                    // give None; numeric strings also parse, even outside the defined values.
                    enmOutputFormat = (OutputFormat)Enum.Parse(typeof(OutputFormat), pcmdArgs.GetSwitchByName(SW_OUTPUT, OutputFormat.Verbose.ToString()), true);
                }
            }
            catch (ArgumentException aexc)
            {   //  Note that this Catch block does NOT return the exception to the runtime
                //  environment.  It issues a warning, and carries on with a default value,
                //  because it is enough to simply log it, or show it.
                s_theApp.AppExceptionLogger.ReportException(aexc, MethodInfo.GetCurrentMethod().Name);
                // The bad value is taken from between the quotes in the exception message, so this
                // depends on Enum.Parse's message format.
                pstrDeferredMessage = string.Format(Properties.Resources.ERRMSG_INVALID_OUTPUT_FORMAT, StringTricks.ExtractBoundedSubstrings(aexc.Message, '\''), enmOutputFormat, Environment.NewLine);
            }
            return enmOutputFormat;
        }//  private static OutputFormat SetOutputFormat(CmdLneArgsBasic pcmdArgs, ref string pstrDeferredMessage)

        /// <summary>
        /// Format a date mask for display.
        /// </summary>
        /// <param name="pstrFormatMask">
        /// The date format mask to display.
        /// </param>
        /// <returns>
        /// The mask without its caret control characters, or an empty string if the mask is empty.
        /// </returns>
        private static string SysDateFormatDisp(string pstrFormatMask)
        {   //  Remove the ^ (caret) control characters from the mask.
            if (string.IsNullOrEmpty(pstrFormatMask))
            {
                return string.Empty;
            }
            // Removing the carets shows the default mask as YYYYMMDD_hhmmss.
            return pstrFormatMask.Replace("^", string.Empty);
        }//  private static string SysDateFormatDisp (string pstrFormatMask)

    }
}
