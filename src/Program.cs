using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using WinAutomation.Shared.Runtime;
using WinAutomation.Actions.Runtime.VariablesActions;
using WinAutomation.Actions.Runtime.TextActions;
using WinAutomation.Actions.Runtime.DisplayActions;
using WinAutomation.Actions.Runtime.Conditionals;

namespace WinAutomation.Actions.Runtime
{
    /// <summary>
    /// Entry point that loads the embedded libraries before any type from them is touched, then
    /// hands control to the hidden job form.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread; the job thread sets
        /// its own apartment separately.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //Extract references from assemblies and load them into memory
            LoadAssembliesFromResources();

            //Hook resolve event to load embedded assemblies from memory
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            //Enable visual styles to avoid crash when throwing exceptions and show error message
            Application.EnableVisualStyles();
            // This must run before the first window is created, so it comes before the form is
            // constructed.
            Application.SetCompatibleTextRenderingDefault(false);
          

            //Start running the job
            RunJob(args);
      
        }

        /// <summary>
        /// Runs the job form. It stands apart from Main because Mono loads the types of the form's
        /// fields, some of them from the embedded libraries, when it compiles the method that
        /// creates the form: this method is compiled only once those libraries are loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void RunJob(string[] args)
        {
            Application.Run(new FormContainerOfExeJob(args));
        }

        /// <summary>
        /// Reads and loads the assemblies embedded in the .exe file resources
        /// </summary>
        private static void LoadAssembliesFromResources()
        {
            // Every manifest resource is tried as an assembly; anything that is not a loadable
            // .NET image is skipped by the catch below.
            foreach (var resourceName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                try
                {
                    using (Stream assemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        // The stream is rewound first so the whole resource is copied into the buffer.
                        assemblyStream.Position = 0;
                        byte[] assemblyBytes = new byte[assemblyStream.Length];
                        // A single Read call is relied on to fill the buffer in full; the return value
                        // is not checked.
                        assemblyStream.Read(assemblyBytes, 0, assemblyBytes.Length);
                        Assembly.Load(assemblyBytes);
                    }
                }
                catch (BadImageFormatException)
                {
                    //Ignore not .NET loadable resources
                    continue;
                }
            }
        }

        /// <summary>
        /// The resolve event handler for loading embedded assemblies to AppDomain
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            //Find assembly among already loaded assemblies and load it
            foreach (Assembly asmbly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only the simple name before the first comma is compared, so version, culture and
                // key token are ignored.
                if (args.Name.Split(',')[0] == asmbly.GetName().Name)
                {
                    // The first loaded assembly with a matching simple name wins, even if its
                    // version differs.
                    return asmbly;
                }
            }

            //Just return null, since all the assemblies we need are loaded at the time of job start
            return null;
        }

    }
}
