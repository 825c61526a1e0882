/*
 * Checks IP6CUtilLib1 against real files. It reads the subsystem of the built Date2FN.exe, of a
 * path that does not exist and of the running test host, and it also checks the text given for an
 * ID with no text of its own.
 */
using System;
using System.Linq;
using Xunit;
using ZenbeVo.DLLServices2;

namespace Date2FN.Tests
{
    public class IP6CUtilLib1Tests
    {
        [Fact]
        public void ConsoleProgramFileIsInTheWindowsCharacterSubsystem()
        {
            string strExe = Date2FNTests.s_strExe;
            UInt32 uintID = IP6CUtilLib1.GetExeSubsystem(strExe);
            // In the PE format, subsystem value 3 marks a console (character-mode) image.
            Assert.Equal(3u, uintID);
            Assert.Equal("Image runs in the Windows character subsystem.", IP6CUtilLib1.XlateProcessSubsystem(uintID));
        }

        [Fact]
        public void MissingFileIsOfUnknownSubsystem()
        {
            // A path that does not exist gives SUBSYSTEM_UNKNOWN rather than an exception.
            UInt32 uintID = IP6CUtilLib1.GetExeSubsystem("/no/such/program.exe");
            Assert.Equal(IP6CUtilLib1.SUBSYSTEM_UNKNOWN, uintID);
            Assert.Equal("Unknown subsystem.", IP6CUtilLib1.XlateProcessSubsystem(uintID));
        }

        [Fact]
        public void ProcessSubsystemIsThatOfTheRunningProgram()
        {
            UInt32 uintID = IP6CUtilLib1.GetProcessSubsystem();
            Assert.NotEqual(IP6CUtilLib1.SUBSYSTEM_UNKNOWN, uintID);
            // Element zero of the command line is the file of the running host, so reading the
            // file and asking the process must agree.
            Assert.Equal(IP6CUtilLib1.GetExeSubsystem(Environment.GetCommandLineArgs()[0]), uintID);
        }

        [Fact]
        public void UndefinedIDIsNamedInTheUndefinedValueText()
        {
            // An ID with no text of its own is echoed back in the message.
            Assert.Equal("Value 16 is not defined.", IP6CUtilLib1.XlateProcessSubsystem(16));
        }
    }
}
