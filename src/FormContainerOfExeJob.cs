using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Reflection;
using WinAutomation.Shared.Runtime;
using WinAutomation.Actions.Runtime.VariablesActions;
using WinAutomation.Actions.Runtime.TextActions;
using WinAutomation.Actions.Runtime.DisplayActions;
using WinAutomation.Actions.Runtime.Conditionals;
using System.Drawing;

namespace WinAutomation.Actions.Runtime
{
    /// <summary>
    /// Provides a form with a thread to provide the context for running a job.
    /// If the main thread of a program has a message loop that listens for window
    /// messages sent from other applications, these messages won't be dispatched
    /// when the main thread is running a long running job. However, if a background
    /// thread is running a job and the background has a message loop, messages given
    /// to the background window will be dispatched, even if the main thread of the
    /// program has a message loop.
    /// </summary>
    public class FormContainerOfExeJob : Form
    {
        private MyJob myJob;
        private string[] _CommandLineArguments;
        private Thread _JobThread;
        private string _CurrentFunction;
        private int _CurrentStepNumber;

        /// <summary>
        /// Sets the Form property so it will not be given activation.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Constructor for the FormContainer class.
        /// </summary>
        public FormContainerOfExeJob(string[] args)
        {
            // A disabled form cannot take input, so clicks on it leave the current foreground
            // window alone.
            Enabled = false;  //if user clicks on this form while job is running, we don't want the focused foreground window becoming disabled

            _CommandLineArguments = args;
            Load += new EventHandler(FormContainerOfExeJob_Load);

            // The function name and step number start at the job's first step.
            _CurrentFunction = "Main";
            _CurrentStepNumber = 1;

            try
            {
                // Failure to read the icon or title is ignored on purpose; the form still works
                // without them.
                this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            catch
            {
                //do nothing
            }

            try
            {
                this.Text = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);
            }
            catch
            {
                //do nothing
            }

            ShowInTaskbar = true;
        }

        /// <summary>
        /// JobCompletedEventHandler callback method which handles the job completions.
        /// </summary>
        private void Job_JobCompleted(RunResult runResult)
        {
            // The job's own exit code is copied first so the process returns it when the run
            // succeeds.
            Environment.ExitCode = CompiledJob.ExitCode;

            if (runResult.RunStatus == RunStatus.Failed)
            {
                MessageBox.Show("Error in action " + runResult.FailedAction + ": " + runResult.ErrorMessage, "'" + Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location) + "' failed to complete", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failed run must never end with exit code 0, so a zero code is raised to 1.
                if (CompiledJob.ExitCode == 0)  //mark the script as failed - i.e. exe app will return a nonzero exit code
                {
                    Environment.ExitCode = 1;
                }
            }

            // The settings file is written only when the job declares persistent variables. It
            // sits beside the executable, named after it with a .config extension, for example
            // Tool.exe gives Tool.config.
            if (myJob.PersistentVariableNames.Length > 0)
            {
                File.WriteAllText(
                    Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location) + ".config"),
                    new SerializedVariablesCollection(myJob.JobVariables, myJob.PersistentVariableNames, myJob.EncryptPersistent).CollectionInXml);
            }

            // The message loop ends here, after the error box is closed and the variables are
            // written.
            Application.Exit();
        }

        /// <summary>
        /// DisplayNotificationEventHandler callback method for notifications sent by the job.
        /// </summary>
        private void Job_DisplayNotification(string message)
        {
        }

        /// <summary>
        /// RequestSettingsEventHandler callback method for settings requested by the job.
        /// </summary>
        private void Job_RequestSettings(SettingsForRunningJob eventArgs, SettingsGroup settingsGroup)
        {
        }

        /// <summary>
        /// Event handler for the form Load event.
        /// </summary>
        private void FormContainerOfExeJob_Load(object sender, EventArgs e)
        {
            // The form is placed far off screen so it keeps a window and message loop without
            // being seen.
            this.Location = new Point(-3000, -3000);  //keeps the form off screen

            myJob = new MyJob();

            CompiledJob.RawDate1 = "R^!!icb]nkuZj[GdX=(,$?v";
            CompiledJob.CommandLineArguments = new List<string>(this._CommandLineArguments);

            // Handlers are attached before the thread starts so no completion event is missed.
            this.myJob.JobCompleted += new JobCompletedEventHandler(Job_JobCompleted);
            this.myJob.RequestSettings += new RequestSettingsEventHandler(Job_RequestSettings);
            this.myJob.DisplayNotification += new DisplayNotificationEventHandler(Job_DisplayNotification);

            // Saved variables are loaded before Execute begins, so the job sees values from
            // earlier runs.
            this.myJob.LoadPersistentVariablesForCompiledJobs();
            _JobThread = new Thread(new ThreadStart(this.myJob.Execute));
            // The job thread uses a single-threaded apartment so COM and UI automation calls made
            // by the job can run on it.
            _JobThread.SetApartmentState(ApartmentState.STA);
            _JobThread.Start();
        }

        /// <summary>
        /// Delegate definition for the DisplayNotificationEventHandler facade.
        /// This is used to marshal into the context of the UI thread.
        /// </summary>
        private delegate void Job_DisplayNotificationDelegate(string message);

        /// <summary>
        /// Delegate definition for the JobCompletedEventHandler facade.
        /// This is used to marshal into the context of the UI thread.
        /// </summary>
        private delegate void Job_JobCompletedDelegate(RunResult runResult);
    }
}
