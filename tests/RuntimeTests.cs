/*
 * Checks in this process the rules the jobs rely on: persistent variables round-trip through
 * SerializedVariablesCollection with and without encryption, a failing MyJob step reaches
 * JobCompleted, and a non-public static CurrentDomain_AssemblyResolve method, found by reflection,
 * resolves the bare library name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using WinAutomation.Actions.Runtime;
using WinAutomation.Shared.Runtime;
using Xunit;

namespace WinAutomation.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, run in this process.
    /// </summary>
    public class RuntimeTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavesOnlyThePersistentVariablesAndRestoresThem(bool encrypt)
        {
            // German formatting writes 12.5 as "12,5", so the later ">12.5<" check passes only
            // because values are written and parsed in the invariant culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Dictionary<string, object> variables = new Dictionary<string, object> { { "Total", 12.5m }, { "Name", "Ann" }, { "Amount", 3m } };

            string xml = new SerializedVariablesCollection(variables, new[] { "Total", "Name" }, encrypt).CollectionInXml;
            Dictionary<string, object> restored = new Dictionary<string, object>();
            SerializedVariablesCollection.Restore(xml, restored, encrypt);

            Assert.DoesNotContain("Amount", xml);
            // Unencrypted, both values appear as plain element text; encrypted, the base64
            // ciphertext hides them, so the expression must be false.
            Assert.Equal(!encrypt, xml.Contains(">12.5<") && xml.Contains(">Ann<"));
            Assert.Equal(new Dictionary<string, object> { { "Total", 12.5m }, { "Name", "Ann" } }, restored);
        }

        [Fact]
        public void AFailingStepCompletesTheJobWithItsNumberAndError()
        {
            // The list is static and shared by every job; "abc" makes step 1 throw a
            // FormatException that quotes the text.
            CompiledJob.CommandLineArguments = new List<string> { "abc" };
            MyJob job = new MyJob();
            RunResult result = null;
            job.JobCompleted += runResult => result = runResult;

            job.Execute();

            Assert.Equal(RunStatus.Failed, result.RunStatus);
            // The result is built as "#" + CurrentStepNumber + " in " + CurrentFunction, and step
            // 1 was set just before the throw.
            Assert.Equal("#1 in Main", result.FailedAction);
            Assert.Contains("'abc'", result.ErrorMessage);
        }

        [Fact]
        public void ARequestForTheBareNameOfTheEmbeddedLibraryResolvesToIt()
        {
            MethodInfo resolve = typeof(MyJob).Assembly.GetType("WinAutomation.Actions.Runtime.Program").GetMethod("CurrentDomain_AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Static);

            Assembly resolved = (Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs("Runtime") });

            Assert.Equal("Runtime", resolved.GetName().Name);
        }
    }
}
