using System;

using ZenbeVo.DLLServices2;

namespace SubsystemExample
{
    /// <summary>
    /// Show the PE subsystem of the running program, then of each program file named on the
    /// command line.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            UInt32 uintSubsystemID = IP6CUtilLib1.GetProcessSubsystem();
            Console.WriteLine("This program: {0} {1}", uintSubsystemID, IP6CUtilLib1.XlateProcessSubsystem(uintSubsystemID));
            foreach (string strPath in args)
            {
                uintSubsystemID = IP6CUtilLib1.GetExeSubsystem(strPath);
                Console.WriteLine("{0}: {1} {2}", strPath, uintSubsystemID, IP6CUtilLib1.XlateProcessSubsystem(uintSubsystemID));
            }
        }
    }
}
