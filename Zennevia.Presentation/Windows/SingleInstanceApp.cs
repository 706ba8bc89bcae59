using System;
using System.Deployment.Application;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Zennevia.Windows
{
    /// <summary>
    /// Keeps one running instance per user session. A later instance hands its command line to
    /// the first one, through a named pipe, and stops.
    /// </summary>
    public static class SingleInstanceApp
    {
        /// <summary>
        /// How long a later instance waits for the first one to accept its arguments.
        /// </summary>
        private const int ConnectTimeout = 5000;

        private static Mutex _instanceMutex;
        private static string _pipeName;
        private static Window _mainWindow;
        private static Action<string[]> _argumentsReceived;

        /// <summary>
        /// Returns true for the first instance, which then listens for the arguments of later
        /// instances. A later instance sends its arguments to the first one and gets false.
        /// </summary>
        /// <param name="applicationId">The application id shared by all instances.</param>
        public static bool CanStart(Guid applicationId)
        {
            bool createdNew;
            _pipeName = applicationId.ToString();
            // The mutex is held in a static field, so it lives as long as the process.
            _instanceMutex = new Mutex(true, "Local\\" + _pipeName, out createdNew);

            if (createdNew)
            {
                Thread listener = new Thread(Listen);
                listener.IsBackground = true;
                listener.Start();
                return true;
            }

            SendArguments(GetCommandLineArguments());
            return false;
        }

        /// <summary>
        /// Returns the ClickOnce activation data when the program is network deployed, otherwise
        /// the command line without the program path.
        /// </summary>
        public static string[] GetCommandLineArguments()
        {
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                System.Runtime.Hosting.ActivationArguments activation = AppDomain.CurrentDomain.SetupInformation.ActivationArguments;
                return activation != null ? activation.ActivationData : null;
            }

            return Environment.GetCommandLineArgs().Skip(1).ToArray();
        }

        /// <summary>
        /// Registers the window that receives the arguments of later instances: the callback runs
        /// on the window's thread and the window is then brought to the front.
        /// </summary>
        /// <param name="mainWindow">The main window.</param>
        /// <param name="argumentsReceived">Called with the arguments of each later instance.</param>
        public static void RegisterMainWindow(Window mainWindow, Action<string[]> argumentsReceived)
        {
            _mainWindow = mainWindow;
            _argumentsReceived = argumentsReceived;
        }

        private static void SendArguments(string[] arguments)
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
            {
                try
                {
                    client.Connect(ConnectTimeout);
                }
                catch (TimeoutException)
                {
                    // The first instance does not answer; the arguments are dropped.
                    return;
                }

                BinaryWriter writer = new BinaryWriter(client);
                string[] sent = arguments ?? new string[0];
                writer.Write(sent.Length);
                foreach (string argument in sent)
                {
                    writer.Write(argument ?? string.Empty);
                }
                writer.Flush();
            }
        }

        private static void Listen()
        {
            while (true)
            {
                using (NamedPipeServerStream server = new NamedPipeServerStream(_pipeName, PipeDirection.In))
                {
                    server.WaitForConnection();

                    BinaryReader reader = new BinaryReader(server);
                    string[] arguments = new string[reader.ReadInt32()];
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        arguments[i] = reader.ReadString();
                    }

                    Window mainWindow = _mainWindow;
                    Action<string[]> argumentsReceived = _argumentsReceived;
                    if (mainWindow != null && argumentsReceived != null)
                    {
                        mainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            argumentsReceived(arguments);

                            if (mainWindow.WindowState == WindowState.Minimized)
                            {
                                mainWindow.WindowState = WindowState.Normal;
                            }
                            mainWindow.Activate();
                        }));
                    }
                }
            }
        }
    }
}
