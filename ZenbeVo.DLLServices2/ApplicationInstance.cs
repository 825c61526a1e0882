using System;
using System.Reflection;

namespace ZenbeVo.ApplicationHelpers
{
    /// <summary>
    /// The one instance of the running console program: its banner, its error message table, and
    /// the ways in which it ends.
    /// </summary>
    public class ApplicationInstance
    {
        /// <summary>
        /// Define what NormalExit does before it ends the process.
        /// </summary>
        public enum NormalExitAction
        {
            /// <summary>
            /// End the process with the status code, and nothing else.
            /// </summary>
            ProcessReturnCode,
            /// <summary>
            /// Show the message of a nonzero status code, the end of job message and a prompt,
            /// wait for ENTER, then end the process with the status code.
            /// </summary>
            DisplayAndPauseThenReturn
        }

        private static ApplicationInstance s_theInstance;

        private readonly DateTime _dtmStartTime = DateTime.Now;
        private readonly AssemblyName _asmProgramName = Assembly.GetEntryAssembly().GetName();
        private readonly ExceptionLogger _appExceptionLogger;
        private string[] _astrErrorMessages;

        private ApplicationInstance()
        {
            _appExceptionLogger = new ExceptionLogger(_asmProgramName.Name);
        }

        public static ApplicationInstance GetTheSingleInstance()
        {
            if (s_theInstance == null)
            {
                s_theInstance = new ApplicationInstance();
            }
            return s_theInstance;
        }

        public ExceptionLogger AppExceptionLogger
        {
            get { return _appExceptionLogger; }
        }

        /// <summary>
        /// Load the messages of the status codes; each message sits at the index of its code.
        /// </summary>
        public void LoadErrorMessageTable(string[] pastrErrorMessages)
        {
            _astrErrorMessages = pastrErrorMessages;
        }

        /// <summary>
        /// Display the program's name, version and start time.
        /// </summary>
        public void DisplayBOJMessage()
        {
            Console.WriteLine(DLLServices2.Properties.Resources.MSG_BOJ, _asmProgramName.Name, _asmProgramName.Version, _dtmStartTime);
        }

        /// <summary>
        /// Display the message of the status code, then end the process with it.
        /// </summary>
        public void ErrorExit(uint puintStatusCode)
        {
            DisplayExitStatus(puintStatusCode);
            Environment.Exit((int)puintStatusCode);
        }

        public void NormalExit(NormalExitAction penmAction)
        {
            NormalExit(0, penmAction);
        }

        public void NormalExit(uint puintStatusCode, NormalExitAction penmAction)
        {
            if (penmAction == NormalExitAction.DisplayAndPauseThenReturn)
            {   //  Report the outcome, then wait for ENTER, unless nobody can press it.
                if (puintStatusCode != 0)
                {
                    DisplayExitStatus(puintStatusCode);
                }
                Console.WriteLine(DLLServices2.Properties.Resources.MSG_EOJ, _asmProgramName.Name, DateTime.Now);
                Console.WriteLine(DLLServices2.Properties.Resources.MSG_PRESS_ENTER);
                if (!Console.IsInputRedirected)
                {
                    Console.ReadLine();
                }
            }
            Environment.Exit((int)puintStatusCode);
        }

        private void DisplayExitStatus(uint puintStatusCode)
        {
            _appExceptionLogger.ErrorMessageColors.ColorWriteLine(DLLServices2.Properties.Resources.MSG_EXIT_STATUS, puintStatusCode, _astrErrorMessages[puintStatusCode]);
        }
    }
}
