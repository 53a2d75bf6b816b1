/*
 * Immutable event arguments that carry a file path and whether it is an image; both values are set
 * once, in the constructor.
 */
using System;

namespace Quabetro.Video.Contracts
{
    public class DonePlayingEventArgs : EventArgs
    {
        private readonly string _file;
        private readonly bool _isImage;

        /// <summary>
        /// Neither argument is checked, so a null file is stored as given.
        /// </summary>
        public DonePlayingEventArgs(string file, bool isImage)
        {
            _file = file;
            _isImage = isImage;
        }

        public bool IsImage
        {
            get { return _isImage; }
        }

        public string File
        {
            get { return _file; }
        }
    }

}
