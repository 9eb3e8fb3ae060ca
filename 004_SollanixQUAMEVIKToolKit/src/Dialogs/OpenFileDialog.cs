using System;
using System.Linq;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    /// <summary>
    /// An open-file dialog with an add-on window of type T. The add-on is created for each showing
    /// and stays in ChildWnd afterwards, so the caller reads the options it holds; the file is
    /// chosen in the standard Windows dialog.
    /// </summary>
    public class OpenFileDialog<T> : IFileDlgExt where T : WindowAddOnBase, new()
    {
        private readonly Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

        public event PathChangedEventHandler EventFileNameChanged;

        public event FilterChangedEventHandler EventFilterChanged;

        public event PathChangedEventHandler EventFolderNameChanged;

        public T ChildWnd { get; private set; }

        public IntPtr Handle => IntPtr.Zero;

        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }

        public bool Multiselect { get => dialog.Multiselect; set => dialog.Multiselect = value; }

        public string Title { get => dialog.Title; set => dialog.Title = value; }

        public string FileName => dialog.FileName;

        public string[] FileNames => dialog.FileNames;

        public NativeMethods.FolderViewMode FileDlgDefaultViewMode { get; set; } = NativeMethods.FolderViewMode.Default;

        public bool FileDlgEnableOkBtn { get; set; } = true;

        public string FileDlgOkCaption { get; set; }

        public AddonWindowLocation FileDlgStartLocation { get; set; }

        public bool FixedSize { private get; set; }

        /// <summary>
        /// The places to list: names, special folders or their numbers. The first folder is where
        /// the dialog opens.
        /// </summary>
        public void SetPlaces(params object[] places)
        {
            var first = places.FirstOrDefault(p => p is int || p is Environment.SpecialFolder);
            if (first != null)
            {
                dialog.InitialDirectory = Environment.GetFolderPath((Environment.SpecialFolder)Convert.ToInt32(first));
            }
        }

        public bool? ShowDialog()
        {
            ChildWnd = new T { ParentDlg = this };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                EventFileNameChanged?.Invoke(this, dialog.FileName);
                EventFolderNameChanged?.Invoke(this, System.IO.Path.GetDirectoryName(dialog.FileName));
                EventFilterChanged?.Invoke(this, dialog.FilterIndex);
            }

            return result;
        }
    }
}
