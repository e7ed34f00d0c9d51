// Stand-in for Media Center's environment (Microsoft.MediaCenter): dialogs and navigations are
// printed; LaunchEntryPoint hands over to the host program that does Media Center's part.
using System;

namespace Microsoft.MediaCenter
{
    public enum PageId { ExtensibilityUrl }

    [Flags]
    public enum DialogButtons { None = 0, Ok = 1, Cancel = 2, Yes = 4, No = 8 }

    public enum DialogResult { None, Ok, Cancel, Yes, No, Timeout }

    public delegate void DialogClosedCallback(DialogResult result);

    public class MediaCenterEnvironment
    {
        /// <summary>Set by the host program: launches an entry point (application, entry point, parameter).</summary>
        public Action<Guid, Guid, string> EntryPointLauncher;

        public static event Action<string, string> DialogShown;

        public void NavigateToPage(PageId page, object parameter)
        {
            Console.WriteLine("NavigateToPage: " + page + " " + parameter);
        }

        public void LaunchEntryPoint(Guid applicationId, Guid entryPointId, string parameter)
        {
            Console.WriteLine("LaunchEntryPoint: " + applicationId.ToString("B") + " " + entryPointId.ToString("B") + " " + parameter);
            if (EntryPointLauncher != null) EntryPointLauncher(applicationId, entryPointId, parameter);
        }

        public DialogResult Dialog(string text, string caption, DialogButtons buttons, int timeout, bool modal)
        {
            Show(text, caption, buttons.ToString(), timeout);
            // Always returns Ok at once, whatever the buttons or timeout, where Media Center waits
            // and returns the user's choice.
            return DialogResult.Ok;
        }

        public void Dialog(string text, string caption, object[] buttons, int timeout, bool modal, string imagePath, DialogClosedCallback callback)
        {
            Show(text, caption, string.Join(",", Array.ConvertAll(buttons, b => b.ToString())), timeout);
            // The callback gets Ok at once, with no user choice and no timeout.
            if (callback != null) callback(DialogResult.Ok);
        }

        static void Show(string text, string caption, string buttons, int timeout)
        {
            Console.WriteLine("Dialog: [" + caption + "] " + text + " (" + buttons + ", " + timeout + "s)");
            if (DialogShown != null) DialogShown(caption, text);
        }
    }
}
