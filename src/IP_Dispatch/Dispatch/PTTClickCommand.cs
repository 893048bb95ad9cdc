using System.Windows.Input;


namespace IP_Dispatch.src
{
    /// <summary>
    /// The commands are static fields, so every binding and handler uses the same command
    /// instances.
    /// </summary>
    public class PTTClickCommand
    {
        /// <summary>
        /// Callers can use this command to fire a single left click event
        /// </summary>
        public static RoutedUICommand PTTOneClickCommand = new RoutedUICommand();
        /// <summary>
        /// Callers can use this command to fire a two clicks left click event
        /// </summary>
        public static RoutedUICommand PTTTwoClickCommand = new RoutedUICommand();
    }
}
