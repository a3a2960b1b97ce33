using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using PriviDorHost;

namespace QuaroVan
{
    class QuaroVan
    {
        // Constants
        private const int PR_SET_PDEATHSIG = 1;
        /// <summary>
        /// Values match Linux's prctl option and signal numbers.
        /// </summary>
        private const int SIGTERM = 15;

        //incase of Unix terminate the child NMM host app if the parent process i.e the application is closed using signals. 
        [DllImport("libc")]
        private static extern int prctl(int option, long arg2, long arg3, long arg4, long arg5);

        static void Main(string[] args)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Ask Linux to send this process SIGTERM when its parent dies, so the host app
                // does not outlive the application. prctl is Linux-only, hence the platform check.
                prctl(PR_SET_PDEATHSIG, SIGTERM, 0, 0, 0);
            }
                                
            Console.WriteLine("PriviDorHost App Launched");
            var pid = Process.GetCurrentProcess().Id;
            Console.WriteLine("ProcessID : {0}", pid);

            // Get information about the .NET version the hostapp is currently running on
            string FrameworkName = Assembly.GetEntryAssembly()?.GetCustomAttribute<System.Runtime.Versioning.TargetFrameworkAttribute>()?.FrameworkName;
            string directory = RuntimeEnvironment.GetRuntimeDirectory();
            Console.WriteLine("Running in dotnet core version : {0}, path: {1}", FrameworkName, directory);

            OutOfProcessDNCoreSession executionSession = new OutOfProcessDNCoreSession();

            //arg[0] = Taskbuffer name
            //arg[1] = Taskbuffer size
            //arg[2] = Events buffer name
            //arg[3] = Event buffer size
            //arg[4] = Host created event name
            //arg[5] = interop version
            string taskBufferName = args[0];
            // Six arguments are required; fewer throws IndexOutOfRangeException. Sizes and version
            // must be non-negative integers that fit in a uint, or uint.Parse throws before any
            // session opens.
            uint taskBufferSize = uint.Parse(args[1]);
            string eventBufferName = args[2];
            uint eventBufferSize = uint.Parse(args[3]);
            string hostCreatedEventName = args[4];
            uint interopVersion = uint.Parse(args[5]);

            executionSession.OpenSession(new OutOfProcessSessionArgs { TaskBufferName = taskBufferName, TaskBufferSize = taskBufferSize,
                                ManagedToNativeTaskBufferName = eventBufferName, ManagedToNativeTaskBufferSize = eventBufferSize,
                                HostCreatedEventName = hostCreatedEventName, InteropVersion = interopVersion });

            // CloseSession runs only after ExecLoop returns.
            executionSession.ExecLoop();

            // close the resources
            executionSession.CloseSession();
            Console.WriteLine("Out of Process execution completed..");
        }
    }
}
