namespace WinAutomation.Shared.Runtime
{
    /// <summary>
    /// How a run of a job ended.
    /// </summary>
    public enum RunStatus
    {
        Succeeded,
        Failed
    }

    /// <summary>
    /// The outcome of a run, handed to the JobCompleted event once the job ends.
    /// </summary>
    public class RunResult
    {
        public RunStatus RunStatus { get; set; }

        /// <summary>
        /// The step that failed: its number and the function it belongs to.
        /// </summary>
        public string FailedAction { get; set; }

        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Settings that a running job asks its host for.
    /// </summary>
    public class SettingsForRunningJob
    {
    }

    /// <summary>
    /// The group that requested settings belong to.
    /// </summary>
    public class SettingsGroup
    {
    }

    public delegate void JobCompletedEventHandler(RunResult runResult);

    public delegate void RequestSettingsEventHandler(SettingsForRunningJob eventArgs, SettingsGroup settingsGroup);

    public delegate void DisplayNotificationEventHandler(string message);
}
