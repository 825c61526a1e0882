/*
 * Builds Date2FN.exe under test by running it as a child process under mono, each test in its own
 * new temporary folder, and checking its exit code, its printed output, the files left in the
 * folder and the event log entries it writes there. Each test makes its files with MakeFile, runs
 * the program through one of the Run overloads, which store the combined output in _strOutput, and
 * then reads the folder with FilesLeft. Because every file gets the same last write time, each
 * expected name can be worked out from the timestamp mask.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Date2FN.Tests
{
    /// <summary>
    /// Runs the built Date2FN.exe under mono in a temporary folder, with standard input closed.
    /// </summary>
    public class Date2FNTests : IDisposable
    {
        /// <summary>
        /// The path of the built program comes from an assembly metadata entry keyed "Date2FN.exe";
        /// First throws when that entry is missing. It is internal so that IP6CUtilLib1Tests can
        /// read the same program file.
        /// </summary>
        internal static readonly string s_strExe = typeof(Date2FNTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Date2FN.exe").Value;

        /// <summary>
        /// A new GUID gives each test its own folder, because xUnit makes a new instance of the
        /// class for each fact.
        /// </summary>
        private readonly string _strDir = Path.Combine(Path.GetTempPath(), "Date2FN.Tests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every call to Run replaces this value with standard output followed by standard error.
        /// </summary>
        private string _strOutput;

        public Date2FNTests()
        {
            Directory.CreateDirectory(_strDir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the eventlog folder that Mono writes
            // into.
            Directory.Delete(_strDir, true);
        }

        /// <summary>
        /// Make a file last written 2011-04-09 14:30:25, and return its full path.
        /// </summary>
        private string MakeFile(string pstrName)
        {
            string strPath = Path.Combine(_strDir, pstrName);
            File.WriteAllText(strPath, "x");
            // The default mask YYYYMMDD_hhmmss turns this time into 20110409_143025, so
            // "SomeDoc.txt" becomes "SomeDoc_20110409_143025.txt".
            File.SetLastWriteTime(strPath, new DateTime(2011, 4, 9, 14, 30, 25));
            return strPath;
        }

        private int Run(string pstrWorkDir, params string[] pastrArgs)
        {
            // Every argument is put in double quotes so that it reaches the program as one
            // argument. MONO_IOMAP=all tells Mono to map Windows-style paths onto the file system.
            return Run("mono", "\"" + s_strExe + "\" " + string.Join(" ", pastrArgs.Select(a => "\"" + a + "\"")), pstrWorkDir, "MONO_IOMAP", "all");
        }

        /// <summary>
        /// Run the command with standard input closed, the event log kept in the temporary folder
        /// and the one environment variable given; keep what it printed, and return its exit code.
        /// </summary>
        private int Run(string pstrFileName, string pstrArguments, string pstrWorkDir, string pstrVariable, string pstrValue)
        {
            ProcessStartInfo psi = new ProcessStartInfo(pstrFileName, pstrArguments)
            {
                WorkingDirectory = pstrWorkDir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // This sets only the one variable passed in, so a caller that passes TERM does not get
            // MONO_IOMAP.
            psi.EnvironmentVariables[pstrVariable] = pstrValue;
            // Mono's local event log keeps its entries as files under this folder, which
            // FailedMoveIsLoggedAndExitsWithCode1 reads.
            psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(_strDir, "eventlog");
            using (Process proc = Process.Start(psi))
            {
                // Standard input is redirected and then closed, so a prompt for ENTER cannot block
                // the run.
                proc.StandardInput.Close();
                // Both pipes are read at once, so that neither can fill up and stall the program.
                Task<string> tskErrors = proc.StandardError.ReadToEndAsync();
                _strOutput = proc.StandardOutput.ReadToEnd() + tskErrors.Result;
                // The output has already been read to its end, so waiting here cannot stall, and
                // ExitCode is set once the wait returns.
                proc.WaitForExit();
                return proc.ExitCode;
            }
        }

        private string[] FilesLeft()
        {
            // GetFiles lists only files, so the eventlog folder is left out. The names are sorted
            // so that the arrays compare in a fixed order.
            return Directory.GetFiles(_strDir).Select(Path.GetFileName).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void RenamesBareFileNameInCurrentDirectory()
        {
            MakeFile("SomeDoc.txt");
            Assert.Equal(0, Run(_strDir, "SomeDoc.txt"));
            Assert.Equal(new[] { "SomeDoc_20110409_143025.txt" }, FilesLeft());
            Assert.StartsWith("Date2FN version ", _strOutput);
            Assert.Contains("Processing SomeDoc.txt" + Environment.NewLine, _strOutput);
            Assert.Contains("Timestamp mask is YYYYMMDD_hhmmss" + Environment.NewLine, _strOutput);
            Assert.Contains("New file name = SomeDoc_20110409_143025.txt" + Environment.NewLine, _strOutput);
            Assert.Contains("Date2FN ended at ", _strOutput);
            Assert.EndsWith("Press ENTER to end the program." + Environment.NewLine, _strOutput);
        }

        [Fact]
        public void FileSwitchNamesFileInDirectoryOfPathSwitch()
        {
            MakeFile("a.txt");
            // The working directory is the parent temp folder, so the program can find a.txt only
            // through the -p switch. The value of each switch follows its letter with no space.
            Assert.Equal(0, Run(Path.GetTempPath(), "-fa.txt", "-p" + _strDir));
            Assert.Equal(new[] { "a_20110409_143025.txt" }, FilesLeft());
            Assert.Contains("File path is " + _strDir + Environment.NewLine, _strOutput);
        }

        [Fact]
        public void MaskSwitchShapesTimestamp()
        {
            MakeFile("a.txt");
            // Traced with the fixed time, the mask gives 09.04.2011-1430, and the output shows the
            // mask with its carets removed.
            Assert.Equal(0, Run(_strDir, "-m^DD.^MM.^YYYY-^hh^mm", "a.txt"));
            Assert.Contains("Timestamp mask is DD.MM.YYYY-hhmm" + Environment.NewLine, _strOutput);
            Assert.Equal(new[] { "a_09.04.2011-1430.txt" }, FilesLeft());
        }

        [Fact]
        public void ReadOnlySwitchFlagsRenamedFile()
        {
            MakeFile("a.txt");
            Assert.Equal(0, Run(_strDir, "-r", "a.txt"));
            Assert.Contains("Flag as read-only? True", _strOutput);
            Assert.True(new FileInfo(Path.Combine(_strDir, "a_20110409_143025.txt")).IsReadOnly);
        }

        [Fact]
        public void TerseOutputLeavesOutSettings()
        {
            MakeFile("a.txt");
            // With terse output the settings lines are not printed, but the new name is still
            // reported.
            Assert.Equal(0, Run(_strDir, "-oT", "a.txt"));
            Assert.Contains("New file name = a_20110409_143025.txt", _strOutput);
            Assert.DoesNotContain("Timestamp mask", _strOutput);
        }

        [Fact]
        public void QuietOutputInAnyCasePrintsNothing()
        {
            string strPath = MakeFile("a.txt");
            // The lowercase "quiet" checks that the format is matched in any case. The full path
            // is passed because the working directory is elsewhere. Nothing may reach either
            // stream.
            Assert.Equal(0, Run(Path.GetTempPath(), "-oquiet", strPath));
            Assert.Equal(string.Empty, _strOutput);
            Assert.Equal(new[] { "a_20110409_143025.txt" }, FilesLeft());
        }

        [Fact]
        public void BadOutputFormatFallsBackToVerbose()
        {
            MakeFile("a.txt");
            Assert.Equal(0, Run(_strDir, "-oX", "a.txt"));
            Assert.Contains("Invalid argument to output format switch -'X'.", _strOutput);
            Assert.Contains("Timestamp mask is", _strOutput);
            Assert.Equal(new[] { "a_20110409_143025.txt" }, FilesLeft());
        }

        [Fact]
        public void RecursionAndUnqualifiedSwitchesAreOnlyReported()
        {
            MakeFile("a.txt");
            // Both switches are accepted and printed in the output, but the rename still happens
            // in this folder.
            Assert.Equal(0, Run(_strDir, "-s", "-u", "a.txt"));
            Assert.Contains("Recurse into subdirectories? True", _strOutput);
            Assert.Contains("Parse Unqualified FileSpec? True", _strOutput);
            Assert.Contains("This feature is not yet available, Recursion.", _strOutput);
            Assert.Equal(new[] { "a_20110409_143025.txt" }, FilesLeft());
        }

        [Fact]
        public void WildcardIsRefusedWithCode3()
        {
            MakeFile("a.txt");
            // A wildcard is refused with code 3, the same code a missing file gets, and the file
            // keeps its name.
            Assert.Equal(3, Run(_strDir, "a*.txt"));
            Assert.Contains("This feature is not yet available, Wildcards.", _strOutput);
            Assert.Equal(new[] { "a.txt" }, FilesLeft());
        }

        [Fact]
        public void RefusalsExitWithTheirCodes()
        {
            // A run with no arguments at all exits with code 2.
            Assert.Equal(2, Run(_strDir));
            Assert.Contains("Exit code 2: Name of file to process was omitted.", _strOutput);

            Assert.Equal(3, Run(_strDir, "a.txt"));
            Assert.Contains("Processing stopped because a.txt does not exist.", _strOutput);

            MakeFile("a.txt");
            MakeFile("a_20110409_143025.txt");
            // When the new name is already taken, the run exits with code 4 and neither file is
            // renamed.
            Assert.Equal(4, Run(_strDir, "a.txt"));
            Assert.Contains("Processing stopped because a_20110409_143025.txt already exists.", _strOutput);
            Assert.Contains("Exit code 4: The proposed NEW file name is already in use.", _strOutput);
            Assert.Equal(new[] { "a.txt", "a_20110409_143025.txt" }, FilesLeft());
        }

        [Fact]
        public void FailedMoveIsLoggedAndExitsWithCode1()
        {
            // The new name is longer than a file name may be, so the move throws.
            string strName = new string('x', 245) + ".txt";
            // The name is 249 characters, and adding "_20110409_143025" makes 265 characters.
            MakeFile(strName);
            Assert.Equal(1, Run(_strDir, strName));
            Assert.Contains("Exit code 1: A run-time exception has occurred.", _strOutput);
            // All entry files under the Application log are joined so that the test does not
            // depend on how Mono names them.
            string strLog = string.Concat(Directory.GetFiles(Path.Combine(_strDir, "eventlog", "Application")).Select(File.ReadAllText));
            Assert.Contains("Source: Date2FN", strLog);
            Assert.Contains("System.IO.PathTooLongException caught in Main: ", strLog);
            // Date2FN asks for no stack traces.
            Assert.DoesNotContain(" at ", strLog);
        }

        [Fact]
        public void ErrorLineIsWhiteOnDarkRedOnATerminal()
        {
            // script gives the program a terminal; Mono writes colours only to one.
            Assert.Equal(2, Run("script", "-qec \"mono '" + s_strExe + "' -oQ\" /dev/null", _strDir, "TERM", "xterm"));
            // The colour escape codes must come directly before the text of the error line.
            Assert.Contains("\u001b[37m\u001b[41mExit code 2: Name of file to process was omitted.", _strOutput);
        }
    }
}
