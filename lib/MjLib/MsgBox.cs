/*
 * Thin wrappers over WPF's MessageBox.Show that fix the buttons and icon for yes/no questions,
 * information and errors; only the error method has no default caption.
 */
using System.Windows;

namespace MjLib
{
    public static class MsgBox
    {
        public static MessageBoxResult ShowYesNo(string message, string caption = "SMS Sender", bool defaultYes = true)
        {
            // defaultYes picks which button is chosen by default, so Enter answers No when it is
            // false.
            return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question,
                defaultYes ? MessageBoxResult.Yes : MessageBoxResult.No);
        }

        public static void ShowInformation(string message, string caption = "SMS Sender")
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowError(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
