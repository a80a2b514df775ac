using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace WinAutomation.Shared.Runtime
{
    /// <summary>
    /// Base class of the jobs that the job compiler generates. A generated job fills its variables
    /// in its constructor and writes its steps in Main, setting CurrentStepNumber as it goes.
    /// </summary>
    public abstract class CompiledJob
    {
        /// <summary>
        /// Scrambled value handed in by the exe; it is kept as it is.
        /// </summary>
        public static string RawDate1;

        public static List<string> CommandLineArguments = new List<string>();

        /// <summary>
        /// The code the exe returns when the job succeeds.
        /// </summary>
        public static int ExitCode;

        public event JobCompletedEventHandler JobCompleted;

        public event RequestSettingsEventHandler RequestSettings;

        public event DisplayNotificationEventHandler DisplayNotification;

        /// <summary>
        /// The job's variables by name: numbers are decimals, texts are strings.
        /// </summary>
        public Dictionary<string, object> JobVariables = new Dictionary<string, object>();

        /// <summary>
        /// The variables whose values are kept from one run to the next.
        /// </summary>
        public string[] PersistentVariableNames = new string[0];

        /// <summary>
        /// Whether the persistent variables are kept encrypted for the current user.
        /// </summary>
        public bool EncryptPersistent;

        protected string CurrentFunction = "Main";

        protected int CurrentStepNumber;

        /// <summary>
        /// The job's main function, holding its steps.
        /// </summary>
        protected abstract void Main();

        /// <summary>
        /// Runs the job's steps and raises JobCompleted once at the end, with the failing step
        /// and its error when a step throws.
        /// </summary>
        public void Execute()
        {
            RunResult runResult = new RunResult { RunStatus = RunStatus.Succeeded };
            try
            {
                Main();
            }
            catch (Exception exception)
            {
                runResult.RunStatus = RunStatus.Failed;
                runResult.FailedAction = "#" + CurrentStepNumber + " in " + CurrentFunction;
                runResult.ErrorMessage = exception.Message;
            }

            JobCompleted?.Invoke(runResult);
        }

        /// <summary>
        /// Puts the persistent variables saved beside the exe, in &lt;exe name&gt;.config, back into
        /// JobVariables; with no such file the variables keep their defaults.
        /// </summary>
        public void LoadPersistentVariablesForCompiledJobs()
        {
            string exePath = Assembly.GetEntryAssembly().Location;
            string configPath = Path.Combine(Path.GetDirectoryName(exePath), Path.GetFileNameWithoutExtension(exePath) + ".config");
            if (File.Exists(configPath))
            {
                SerializedVariablesCollection.Restore(File.ReadAllText(configPath), JobVariables, EncryptPersistent);
            }
        }
    }
}
