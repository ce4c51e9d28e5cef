/*
 * Event data for a completed download: whether the file was saved, plus an integer state chosen by
 * the caller.
 */
using System;

namespace ZENSANIA.DependencyImpl
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public int UserState;
       
        public DownloadEventArgs(bool fileSaved, int _UserState)
        {   
            FileSaved = fileSaved;
            UserState = _UserState;
        }
    }
}
