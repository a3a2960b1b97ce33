using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace PriviDorHost
{
    // Each task buffer line, Type|Method|arg|..., calls a public static method; the reply line on the managed to native
    // buffer is the result's text, or ! and the innermost exception's message. The task buffer's end ends the session.
    public class OutOfProcessDNCoreSession
    {
        public const uint InteropVersion = 1;

        private StreamReader taskBuffer;
        private StreamWriter managedToNativeTaskBuffer;

        public void OpenSession(OutOfProcessSessionArgs args)
        {
            if (args.InteropVersion != InteropVersion)
            {
                throw new NotSupportedException("Interop version " + args.InteropVersion + " is not supported");
            }

            taskBuffer = new StreamReader(args.TaskBufferName, Encoding.UTF8, false, (int)args.TaskBufferSize);
            managedToNativeTaskBuffer = new StreamWriter(args.ManagedToNativeTaskBufferName, false, new UTF8Encoding(false), (int)args.ManagedToNativeTaskBufferSize) { AutoFlush = true };

            File.OpenWrite(args.HostCreatedEventName).Close();
        }

        public void ExecLoop()
        {
            string task;
            while ((task = taskBuffer.ReadLine()) != null)
            {
                string[] parts = task.Split('|');
                try
                {
                    object result = Type.GetType(parts[0], true).InvokeMember(parts[1],
                        BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, parts[2..]);
                    managedToNativeTaskBuffer.WriteLine(result);
                }
                catch (Exception e)
                {
                    managedToNativeTaskBuffer.WriteLine("!" + e.GetBaseException().Message);
                }
            }
        }

        public void CloseSession()
        {
            taskBuffer.Close();
            managedToNativeTaskBuffer.Close();
        }
    }
}
