/*
 * Event data for download progress, pairing a percentage with a DetailID; both are public fields
 * set once in the constructor.
 */
using System;

namespace ZENSANIA.DependencyImpl
{
    public class DownloadProgressEventArgs : EventArgs
    {   //returns the downloaded percentage..
        public int progressPercentage;
        public int DetailID;
        public DownloadProgressEventArgs( int _progressPercentage, int DetailID)
        {           
            progressPercentage = _progressPercentage;
            this.DetailID = DetailID;
        }
    }
}
