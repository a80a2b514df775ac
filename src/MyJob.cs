// A sample of the class that the job compiler generates from a user's job and compiles into
// this exe: it adds the first command-line argument to a running total kept between runs.
using WinAutomation.Shared.Runtime;
using WinAutomation.Actions.Runtime.VariablesActions;
using WinAutomation.Actions.Runtime.TextActions;
using WinAutomation.Actions.Runtime.DisplayActions;
using WinAutomation.Actions.Runtime.Conditionals;

namespace WinAutomation.Actions.Runtime
{
    /// <summary>
    /// The compiled job.
    /// </summary>
    public class MyJob : CompiledJob
    {
        /// <summary>
        /// Declares the job's variables with their default values.
        /// </summary>
        public MyJob()
        {
            JobVariables["Amount"] = 0m;
            JobVariables["Total"] = 0m;
            PersistentVariableNames = new string[] { "Total" };
            EncryptPersistent = true;
        }

        /// <summary>
        /// Function Main.
        /// </summary>
        protected override void Main()
        {
            CurrentFunction = "Main";

            //Convert Text to Number
            CurrentStepNumber = 1;
            JobVariables["Amount"] = ConvertTextToNumber.Execute(CommandLineArguments.Count > 0 ? CommandLineArguments[0] : null);

            //Increase Variable
            CurrentStepNumber = 2;
            JobVariables["Total"] = IncreaseVariable.Execute(JobVariables["Total"], JobVariables["Amount"]);

            //If
            CurrentStepNumber = 3;
            if (If.IsGreaterThan(JobVariables["Total"], 100m))
            {
                //Display Message
                CurrentStepNumber = 4;
                DisplayMessage.Execute("Total over 100", "The total is now " + JobVariables["Total"] + ".");

                //Exit
                CurrentStepNumber = 5;
                ExitCode = 2;
            }
            //End If
        }
    }
}
