using System.Windows;
using System.Windows.Threading;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Views;

namespace IODD_Editor
{
    /// <summary>
    /// The IODD editor program: starts the main window; an exception nobody handled is logged and shown in the
    /// error report, and the program goes on.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            IODD_Editor.MainWindow.MessageLogger?.AddNotification(new UnhandledExceptionNotification_t(e.Exception));
            new ErrorReportingWindow(e.Exception.ToString()) { Owner = Current.MainWindow }.ShowDialog();
            e.Handled = true;
        }
    }
}
