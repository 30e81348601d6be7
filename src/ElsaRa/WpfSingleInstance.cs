/*
 * Enforces a single instance with a named global mutex and a named auto-reset event. The first
 * start owns the mutex and waits on the event in the thread pool; each signal is passed to the UI
 * dispatcher to show and activate the window. A later start finds the mutex already existing, sets
 * the event and exits the process. Make needs Application.Current to exist, since it captures that
 * dispatcher.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows;

namespace ElsaRa
{
    /// <summary>
    /// Keeps one running instance per Windows user. A second start signals the first, which
    /// brings its window to the front, and then exits.
    /// </summary>
    public static class WpfSingleInstance
    {
        /// <summary>
        /// A static field keeps the owned mutex alive, and held, for the whole process.
        /// </summary>
        private static Mutex instanceMutex;
        private static EventWaitHandle showWindowEvent;

        public static void Make(SingleInstanceModes mode = SingleInstanceModes.ForEveryUser)
        {
            string name = "Global\\" + Assembly.GetEntryAssembly().GetName().Name;
            if (mode == SingleInstanceModes.ForEveryUser)
            {
                // With the default mode the user's SID is appended, so each user has their own
                // mutex and event. Other modes share one name on the machine.
                name += "-" + WindowsIdentity.GetCurrent().User.Value;
            }

            bool createdNew;
            instanceMutex = new Mutex(true, name, out createdNew);
            showWindowEvent = new EventWaitHandle(false, EventResetMode.AutoReset, name + "-show");
            if (!createdNew)
            {
                showWindowEvent.Set();
                Environment.Exit(0);
            }

            var dispatcher = Application.Current.Dispatcher;
            // Passing false for executeOnlyOnce keeps the wait registered, so every later start
            // re-activates the window.
            ThreadPool.RegisterWaitForSingleObject(showWindowEvent, (state, timedOut) =>
                dispatcher.BeginInvoke(new Action(ActivateWindow)), null, Timeout.Infinite, false);
        }

        private static void ActivateWindow()
        {
            // Any open MainWindow is preferred over Application.MainWindow.
            Window window = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault() ?? Application.Current.MainWindow;
            if (window == null)
            {
                return;
            }

            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }
    }
}
