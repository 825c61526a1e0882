using System;
using System.IO;

namespace ZenbeVo.DLLServices2
{
    /// <summary>
    /// Locate the assembly that holds the derived class, and read its build date and version.
    /// </summary>
    public abstract class AssemblyLocatorBase
    {
        /// <summary>
        /// Get the file path of the assembly that holds the derived class.
        /// </summary>
        public string AssemblyLocation
        {
            get { return GetType().Assembly.Location; }
        }

        /// <summary>
        /// Return the last write time of the assembly file, as local time or UTC.
        /// </summary>
        protected DateTime GetAssemblyBuildDate(DateTimeKind pdtmKind)
        {
            return pdtmKind == DateTimeKind.Utc ? File.GetLastWriteTimeUtc(AssemblyLocation) : File.GetLastWriteTime(AssemblyLocation);
        }

        protected string GetAssemblyVersionString()
        {
            return GetType().Assembly.GetName().Version.ToString();
        }
    }
}
