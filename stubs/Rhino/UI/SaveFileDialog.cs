// Stand-in of the host (Rhino), not the host: a save dialog that no user answers; a hook answers for them.
using System;

namespace Rhino.UI
{
    public class SaveFileDialog
    {
        // HOST PART: answers the dialog for the user: the chosen path, or null to cancel. With no hook
        // set, the dialog is cancelled.
        public static Func<SaveFileDialog, string> Answer;

        public string FileName { get; set; }
        public string Title { get; set; }
        public string Filter { get; set; }
        public string DefaultExt { get; set; }

        public bool ShowSaveDialog()
        {
            var path = Answer?.Invoke(this);
            if (path == null) return false;
            FileName = path;
            return true;
        }
    }
}
