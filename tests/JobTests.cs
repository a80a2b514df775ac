using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using WinAutomation.Shared.Runtime;
using Xunit;

// Mono keeps the user's data protection key in a file that the first process to need it writes:
// the tests run one at a time so that this process and the exe share one key on a new machine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinAutomation.Tests
{
    /// <summary>
    /// Runs the built exe, alone in a new folder, as its user does, one run at a time so that
    /// each closes only its own message box.
    /// </summary>
    public class JobTests : IDisposable
    {
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public JobTests()
        {
            Directory.CreateDirectory(_Folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tally.exe"), Path.Combine(_Folder, "Tally.exe"));
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        /// <summary>
        /// Runs Tally.exe with the arguments, closes the message box with the given title when one
        /// is given, and returns the exit code.
        /// </summary>
        private int RunTally(string boxTitle, string arguments)
        {
            using (Process tally = Process.Start(new ProcessStartInfo("mono", "Tally.exe " + arguments) { WorkingDirectory = _Folder, UseShellExecute = false }))
            {
                if (boxTitle != null)
                {
                    string window = "";
                    for (int tries = 0; window == "" && tries < 120 && !tally.HasExited; tries++)
                    {
                        Thread.Sleep(500);
                        window = XDoTool("search --name \"^" + boxTitle + "$\"");
                    }
                    Assert.NotEqual("", window);
                    XDoTool("windowfocus --sync " + window.Split('\n')[0] + " key Return");
                }
                Assert.True(tally.WaitForExit(60000));
                return tally.ExitCode;
            }
        }

        private static string XDoTool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd().Trim();
                xdotool.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void StartsAloneFromTheEmbeddedRuntime()
        {
            Assert.Equal(0, RunTally(null, "5"));
        }

        [Fact]
        public void ShowsTheTotalAndExitsWithTwoOncePast100()
        {
            Assert.Equal(2, RunTally("Total over 100", "101"));
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("")]
        public void ShowsTheErrorAndExitsWithOneWhenAStepFails(string arguments)
        {
            Assert.Equal(1, RunTally("'Tally.exe' failed to complete", arguments));
        }

        [Fact]
        public void KeepsTheTotalEncryptedBetweenRuns()
        {
            RunTally(null, "5");
            RunTally(null, "7");
            string xml = File.ReadAllText(Path.Combine(_Folder, "Tally.config"));
            Assert.DoesNotContain(">12<", xml);
            Dictionary<string, object> variables = new Dictionary<string, object>();
            SerializedVariablesCollection.Restore(xml, variables, true);
            Assert.Equal(12m, variables["Total"]);
        }
    }
}
