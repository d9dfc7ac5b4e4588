/*
 * Builds a full path for a file name inside the app's private documents folder and logs that
 * folder; the file itself is neither created nor checked.
 */
using System;
using Android.OS;
using Android.Util;
using CommonHybridApp.Helper;

namespace CommonHybridApp.Droid.Helper
{
    public class FileHelper_Android : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            Log.Debug("FileHelper", "GetLocalPath {0}", docFolder);
            return System.IO.Path.Combine(docFolder, filename);
        }
    }
}
