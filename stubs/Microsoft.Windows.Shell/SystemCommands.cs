// Stand-in for the Shell Integration Library's SystemCommands: the members the wizard calls,
// handed on to System.Windows.SystemCommands.
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Windows.Shell
{
    /// <summary>
    /// Window commands used by the Message dialog's title bar buttons.
    /// </summary>
    public static class SystemCommands
    {
        public static RoutedCommand CloseWindowCommand
        {
            get { return System.Windows.SystemCommands.CloseWindowCommand; }
        }

        public static RoutedCommand MinimizeWindowCommand
        {
            get { return System.Windows.SystemCommands.MinimizeWindowCommand; }
        }

        public static void CloseWindow(Window window)
        {
            System.Windows.SystemCommands.CloseWindow(window);
        }

        public static void MinimizeWindow(Window window)
        {
            System.Windows.SystemCommands.MinimizeWindow(window);
        }
    }
}
