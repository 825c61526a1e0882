using System.IO;

namespace ZenbeVo
{
    /// <summary>
    /// Holds a FileInfo for the named file, and the attribute helpers that work on it.
    /// </summary>
    public class FileInfoExtension
    {
        private FileInfo _theFile;

        public FileInfoExtension(string pstrFileName)
        {
            _theFile = new FileInfo(pstrFileName);
        }

        public FileInfo TheFile
        {
            get { return _theFile; }
        }

        /// <summary>
        /// Get a value that is true when the file has the read-only attribute.
        /// </summary>
        public bool ReadOnly
        {
            get
            {   //  Read the attributes afresh, since FileInfo caches them.
                _theFile.Refresh();
                return (_theFile.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
        }

        /// <summary>
        /// Give the file the read-only attribute, keeping its other attributes.
        /// </summary>
        public void ReadOnlySet()
        {
            _theFile.Attributes |= FileAttributes.ReadOnly;
        }
    }
}
