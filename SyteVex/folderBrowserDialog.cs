/*
 * Folder-picking helpers: BrowserDialog builds a dialog rooted at My Computer with no new-folder
 * button, and GetPath shows that dialog modally and returns the chosen path.
 */
using System;
using System.Windows.Forms;

namespace SyteVex
{
    class folderBrowserDialog
    {
        public static FolderBrowserDialog BrowserDialog()
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            try
            {
                folderBrowserDialog1.ShowNewFolderButton = false;
                folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
                folderBrowserDialog1.Description = "select folder";
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the original exception is not attached as the
                // inner exception.
                throw new Exception(ex.Message + "\r\nError in folderBrowserDialog class.BrowserDialog.");
            }
            return folderBrowserDialog1;
        }
        public static string GetPath(FolderBrowserDialog folderBrowserDialog1)
        {
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                return folderBrowserDialog1.SelectedPath;
            }
            else
            {
                // Cancel or close returns an empty string, never null, so callers check for "".
                return "";
            }
        }
    }
}
