using System;
using System.IO;

using ZenbeVo;
using ZenbeVo.ApplicationHelpers;

namespace Date2FN
{
    /// <summary>
    /// Combines the source path's parts with the file's last write time to compute one target name
    /// at construction; the rename later uses that stored name and never recomputes it.
    /// </summary>
    internal class FileNameSuffixEngine : ZenbeVo.FileInfoExtension
    {   //  This class encapsulates a string object that
        //  defines a suitable format mask for string date
        //  and time values, and a string object that
        //  serves as the template for the new file name.
        //  It inserts the file's last write time, formatted
        //  by the mask, into the new file name.

        #region Constants and Enumerations

        public const string DEFAULT_NEW_FILENAME_TEMPLATE = @"{0}{1}_{2}{3}",   //  Yields C:\temp\SomeDoc_20110409_143025.txt.
                            DEFAULT_DATE_FORMAT_MASK = @"^YYYY^MM^DD_^hh^mm^ss";

        /// <summary>
        /// Only FileExists, FileNotFound and NewNameTaken are ever assigned to the original file;
        /// RenamedTo and RenamedFrom are never set here, so callers that switch on
        /// OriginalFileStatus must treat them as unexpected.
        /// </summary>
        public enum FileStatus
        {
            Unknown,
            FileExists,
            FileNotFound,
            RenamedTo,
            RenamedFrom,
            NewNameTaken
        }

        #endregion // Constants and Enumerations

        #region Private Fields

        /// <summary>
        /// The template is fixed at its default for every instance; the date format mask comes from
        /// the constructor.
        /// </summary>
        private string _strDateFormatMask = DEFAULT_DATE_FORMAT_MASK,
                       _strDirectoryName,
                       _strTemplateNewName = DEFAULT_NEW_FILENAME_TEMPLATE,
                       _strBaseName,
                       _strExtension,
                       _strOriginalFileName,
                       _strNewFileName;

        /// <summary>
        /// Get or set a value that describes the status of the file for which the instance was constructed,
        /// before any renaming operations are performed.
        /// </summary>
        private FileStatus _enmOriginalFileStatus,

        /// <summary>
        /// Get or set a value that describes the predicted status of the file for which the instance was constructed,
        /// assuming that it exists to begin with, the renaming succeeds, and no interference comes along.
        /// </summary>
                           _enmNewFileStatus;

        #endregion // Private Fields

        #region Constructor for existing files
        /// <summary>
        /// The order of the steps matters: directory, base name and extension must be set before
        /// the new name is built, and the new name must exist before SetInitialFileStatus can test
        /// it.
        /// </summary>
        public FileNameSuffixEngine(string pstrOriginalFileName, string pstrDateFormatMask) : base(pstrOriginalFileName)
        {   //  Define this local Constructor prototype.
            _strDateFormatMask = pstrDateFormatMask;
            // A relative path is kept as given, so every file check and the move resolve it
            // against the current directory at the time of the call.
            _strOriginalFileName = pstrOriginalFileName;    //  Assume that the path is not relative, and we have it already.
            _strDirectoryName = Path.GetDirectoryName(pstrOriginalFileName);
            _strBaseName = Path.GetFileNameWithoutExtension(pstrOriginalFileName);
            _strExtension = Path.GetExtension(pstrOriginalFileName);
            // This reads the last write time of the original file, so the name reflects the
            // timestamp at construction; if the file is missing, the time comes from
            // File.GetLastWriteTime's placeholder for absent files, not from any real file.
            _strNewFileName = AppendDateStringToBaseName();
            SetInitialFileStatus();
        }
        #endregion // Constructor for existing files

        #region Public Methods
        /// <summary>
        /// Rename the source file, using the pre-computed target name.
        /// </summary>
        public void Rename()
        {
            // File.Move throws if the target appears between construction and this call; the
            // earlier status check does not reserve the name.
            File.Move(_strOriginalFileName, _strNewFileName);
        }

        /// <summary>
        /// Rename the source file, using the pre-computed target name.
        /// </summary>
        /// <param name="pfApplyReadOnlyFlag">
        /// A flag (boolean) that if true causes the read-only attribute to be applied before renaming.
        /// </param>
        public void Rename(bool pfApplyReadOnlyFlag)
        {   //  Rename the file.
            // The attribute is set only when asked for and not already present, which avoids a
            // redundant write; it goes on before the move so the renamed file carries it.
            if (pfApplyReadOnlyFlag && !base.ReadOnly)
            {   //  Set the Read-Only flag BEFORE renaming.
                base.ReadOnlySet();
            }
            Rename();
        }
        #endregion // Public Methods

        #region Public Properties
        public string NewFileName
        {
            get
            {
                return _strNewFileName;
            }
        }

        public FileStatus NewFileStatus
        {
            get
            {
                return _enmNewFileStatus;
            }
        }

        public string OriginalName
        {
            get
            {
                return _strOriginalFileName;
            }
        }

        public FileStatus OriginalFileStatus
        {
            get
            {
                return _enmOriginalFileStatus;
            }
        }
        #endregion // Public Properties

        #region Private Methods
        /// <summary>
        /// Build a new file name by appending a string DateTime representation to the base name.
        /// </summary>
        /// <returns>
        /// A string object that contains the new name, which takes the form stipulated by the date format
        /// mask, YYYYMMDD_HHMMSS by default.
        /// </returns>
        private string AppendDateStringToBaseName()
        {   //  Return the new file name by constructing it from the components.
            // With the default template, C:\temp\SomeDoc.txt last written 2011-04-09 14:30:25
            // becomes C:\temp\SomeDoc_20110409_143025.txt; the underscore between base name and
            // date comes from the template.
            return string.Format(_strTemplateNewName,                               //  {0}{1}_{2}{3}
                                    DirectoryNameSubString(ref _strDirectoryName),  //  {0}
                                    _strBaseName,                                   //  {1}
                                    SysDateFormatters.ReformatSysDate(File.GetLastWriteTime(_strOriginalFileName), _strDateFormatMask), //  {2}
                                    _strExtension);                                 //  {3}
        }//  private string AppendDateStringToBaseName ()

        /// <summary>
        /// Set the initial status of the existing file and the predicted status of the target file.
        /// </summary>
        private void SetInitialFileStatus()
        {   //  Check to see whether the primary source file path refers to an actual file.
            // Both branches test the target name, because a taken target name decides the outcome
            // only when the source exists.
            if (TheFile.Exists)
            {   //  The file we need to rename is actually there, so we need
                //  to predict whether the rename operation will succeed or fail.
                if (File.Exists(_strNewFileName))
                {   //  There's already a file by the intended target name,
                    //  which is a collision we cannot resolve, so the original
                    //  is marked 'NewNameTaken', while the new file is known
                    //  simply as 'FileExists', because it's out of our control.
                    _enmOriginalFileStatus = FileStatus.NewNameTaken;
                    // A taken target name makes NewNameTaken the original's status, which is what
                    // Main checks to refuse the rename with exit code 4.
                    _enmNewFileStatus = FileStatus.FileExists;
                }
                else
                {   //  The rename should succeed, since the source exists
                    //  and the target name is not already in use.
                    _enmOriginalFileStatus = FileStatus.FileExists;
                    _enmNewFileStatus = FileStatus.FileNotFound;
                }
            }
            else
            {   //  The file we're supposed to rename isn't there, making
                //  the prediction of outcome easy ... we need only confirm
                //  whether the intended new file exists in the named location.
                _enmOriginalFileStatus = FileStatus.FileNotFound;
                if (File.Exists(_strNewFileName))
                {
                    _enmNewFileStatus = FileStatus.FileExists;
                }
                else
                {
                    _enmNewFileStatus = FileStatus.FileNotFound;
                }
            }
        }//  private void SetInitialFileStatus

        /// <summary>
        /// Return an empty string if the directory name is empty, or the directory name,
        /// guaranteed to end in a backslash.
        /// </summary>
        /// <param name="pstrDirectoryName">
        /// A reference to the string object in which the constructor stored the directory name, parsed from the file path.
        /// </param>
        /// <returns>
        /// The directory name.
        /// </returns>
        private static string DirectoryNameSubString(ref string pstrDirectoryName)
        {   //  If pstrDirectory name is empty ...
            // A bare file name yields an empty or null directory; returning empty keeps the new
            // name relative, and skips adding a backslash that would root it.
            if (string.IsNullOrEmpty(pstrDirectoryName))
            {   //  Make it explicitly so, but not before being certain that it's not null.
                return string.Empty;
            }
            else
            {   //  Return it with a terminal backslash.
                return FileNameTricks.EnsureHasTerminalBackslash(pstrDirectoryName);
            }
        }//  private static string DirectoryNameSubString (ref string pstrDirectoryName)
        #endregion // Private Methods
    }
}
