using System;
using System.Runtime.InteropServices;

namespace ZenbeVo.DLLServices2
{
    /// <summary>
    ///     Manage simple native entry points. This
    ///     class cannot be inherited.</summary>
    public sealed class IP6CUtilLib1
    {
        #region Structures, Enumerations, and Constants

        /// <summary>
        /// Values follow the PE header subsystem field; gaps such as 4 and 6 are not members, and
        /// 16 is absent, so those codes fall to the default case of XlateProcessSubsystem.
        /// </summary>
        private enum PESubsystemID : uint
        {
            IMAGE_SUBSYSTEM_UNKNOWN         = 0,
            IMAGE_SUBSYSTEM_NATIVE          = 1,
            IMAGE_SUBSYSTEM_WINDOWS_GUI     = 2,
            IMAGE_SUBSYSTEM_WINDOWS_CUI     = 3,
            IMAGE_SUBSYSTEM_OS2_CUI         = 5,
            IMAGE_SUBSYSTEM_POSIX_CUI       = 7,
            IMAGE_SUBSYSTEM_NATIVE_WINDOWS  = 8,
            IMAGE_SUBSYSTEM_WINDOWS_CE_GUI  = 9,
            IMAGE_SUBSYSTEM_EFI_APPLICATION         = 10,
            IMAGE_SUBSYSTEM_EFI_BOOT_SERVICE_DRIVER = 11,
            IMAGE_SUBSYSTEM_EFI_RUNTIME_DRIVER      = 12,
            IMAGE_SUBSYSTEM_EFI_ROM                 = 13,
            IMAGE_SUBSYSTEM_XBOX                    = 14,
        }

        /// <summary>
        /// Public alias for 0, which callers can compare against the result of GetExeSubsystem to
        /// detect failure.
        /// </summary>
        public const uint SUBSYSTEM_UNKNOWN = (uint)PESubsystemID.IMAGE_SUBSYSTEM_UNKNOWN;

        #endregion Structures, Enumerations, and Constants

        #region Imported Functions

        /// <summary>
        /// SetLastError lets callers read the native error through Marshal.GetLastWin32Error right
        /// after the call, before any other interop call overwrites it.
        /// </summary>
        [DllImport("P6CUtilLib1.dll", ExactSpelling = false, EntryPoint = "GetProcessSubsystem_WW", SetLastError = true)]
        private static extern uint GetProcessSubsystem_WW();

        /// <summary>
        /// ExactSpelling with CharSet.Unicode binds to this exact entry point name with no A or W
        /// suffix probing, and the string is marshaled as a null-terminated UTF-16 path.
        /// </summary>
        [DllImport("P6CUtilLib1.dll", ExactSpelling = true, EntryPoint = "GetExeSubsystemW_WW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern uint GetExeSubsystemW_WW(string plpExeName);

        #endregion Imported Functions

        #region Methods

        /// <summary>
        ///     Discover the Subsystem that the current application
        ///     uses.</summary>
        /// <returns>
        ///     To date, this function has never returned anything by one
        ///     of the following 32 bit PIMAGE_SUBSYSTEM_... constant. No
        ///     64 bit implementation examples are available for
        ///     comparison.</returns>
        /// <remarks>
        ///     WinNT.h defines the following PIMAGE_SUBSYSTEM_...
        ///     constants:
        /// 
        ///   IMAGE_SUBSYSTEM_UNKNOWN      =  0 // Unknown subsystem.
        ///   IMAGE_SUBSYSTEM_NATIVE       =  1 // Image doesn't require a subsystem.
        ///   IMAGE_SUBSYSTEM_WINDOWS_GUI  =  2 // Image runs in the Windows GUI subsystem.
        ///   IMAGE_SUBSYSTEM_WINDOWS_CUI  =  3 // Image runs in the Windows character subsystem.
        ///   IMAGE_SUBSYSTEM_OS2_CUI      =  5 // image runs in the OS/2 character subsystem.
        ///   IMAGE_SUBSYSTEM_POSIX_CUI    =  7 // image runs in the Posix character subsystem.
        ///   IMAGE_SUBSYSTEM_NATIVE_WINDOWS =  8 // image is a native Win9x driver.
        ///   IMAGE_SUBSYSTEM_WINDOWS_CE_GUI =  9 // Image runs in the Windows CE subsystem.
        ///   IMAGE_SUBSYSTEM_EFI_APPLICATION          =  10//
        ///   IMAGE_SUBSYSTEM_EFI_BOOT_SERVICE_DRIVER  =  11//
        ///   IMAGE_SUBSYSTEM_EFI_RUNTIME_DRIVER       =  12//
        ///   IMAGE_SUBSYSTEM_EFI_ROM                  =  13//
        ///   IMAGE_SUBSYSTEM_XBOX                     =  14//
        ///   IMAGE_SUBSYSTEM_WINDOWS_BOOT_APPLICATION =  16 //
        /// </remarks>
        public static UInt32 GetProcessSubsystem()
        {
            // The value comes straight from the native helper, unchecked; pass it to
            // XlateProcessSubsystem for a name.
            return GetProcessSubsystem_WW();
        }

        /// <summary>
        ///     Given the name of a .Exe module, this function returns a
        ///     PE file subsystem ID.</summary>
        /// <param name="plpExeName">
        ///     (On entry) Pointer to a NULL delimited sequence of UNICODE
        ///     characters consisting of the FQFN of the .EXE file, the
        ///     header of which this function is to interrogate.</param>
        /// 
        /// <returns>
        ///     Subsystem ID on success, otherwise SUBSYSTEM_UNKNOWN
        ///     (0).</returns>
        /// 
        /// <remarks>
        ///     IMAGE_SUBSYSTEM_UNKNOWN             0
        ///     IMAGE_SUBSYSTEM_NATIVE              1
        ///     IMAGE_SUBSYSTEM_WINDOWS_GUI         2
        ///     IMAGE_SUBSYSTEM_WINDOWS_CUI         3
        ///     IMAGE_SUBSYSTEM_OS2_CUI             5
        ///     IMAGE_SUBSYSTEM_POSIX_CUI           7
        ///     IMAGE_SUBSYSTEM_NATIVE_WINDOWS      8
        ///     IMAGE_SUBSYSTEM_WINDOWS_CE_GUI      9
        ///     IMAGE_SUBSYSTEM_EFI_APPLICATION     10
        ///     IMAGE_SUBSYSTEM_EFI_BOOT_SERVICE_DRIVER  11
        ///     IMAGE_SUBSYSTEM_EFI_RUNTIME_DRIVER  12
        ///     IMAGE_SUBSYSTEM_EFI_ROM             13
        ///     IMAGE_SUBSYSTEM_XBOX                14
        ///     IMAGE_SUBSYSTEM_WINDOWS_BOOT_APPLICATION  16</remarks>
        public static UInt32 GetExeSubsystem(string plpExeName)
        {
            // A return of 0 (SUBSYSTEM_UNKNOWN) stands both for a failed read and for an image
            // whose header really says unknown; the two cannot be told apart from the return value
            // alone.
            return GetExeSubsystemW_WW(plpExeName);
        }

        /// <summary>
        ///     Given a subsystem ID from either GetProcessSubsystem or
        ///     GetExeSubsystem, return the name of the subsystem to
        ///     which it corresponds. This method is available because
        ///     applications often provide different behaviors for
        ///     different environments, and the object model of the
        ///     application environment is one way to adapt the code
        ///     appropriately.</summary>
        /// <param name="puintSubsystemID">
        ///     (on entry) 32 bit unsigned integer that identifies a PE
        ///     file subsystem</param>
        /// <returns>
        ///     String copied from the string resources.</returns>
        public static string XlateProcessSubsystem(UInt32 puintSubsystemID)
        {
            // Each case casts the private enum to UInt32 so the switch accepts raw codes from
            // either native call without exposing the enum.
            switch (puintSubsystemID)
            {
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_UNKNOWN:
                    return Properties.Resources.IMAGE_SUBSYSTEM_UNKNOWN;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_NATIVE:
                    return Properties.Resources.IMAGE_SUBSYSTEM_NATIVE;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_WINDOWS_GUI:
                    return Properties.Resources.IMAGE_SUBSYSTEM_WINDOWS_GUI;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_WINDOWS_CUI:
                    return Properties.Resources.IMAGE_SUBSYSTEM_WINDOWS_CUI;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_OS2_CUI:
                    return Properties.Resources.IMAGE_SUBSYSTEM_OS2_CUI;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_POSIX_CUI:
                    return Properties.Resources.IMAGE_SUBSYSTEM_POSIX_CUI;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_NATIVE_WINDOWS:
                    return Properties.Resources.IMAGE_SUBSYSTEM_NATIVE_WINDOWS;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_WINDOWS_CE_GUI:
                    return Properties.Resources.IMAGE_SUBSYSTEM_WINDOWS_CE_GUI;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_EFI_APPLICATION:
                    return Properties.Resources.IMAGE_SUBSYSTEM_EFI_APPLICATION;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_EFI_BOOT_SERVICE_DRIVER:
                    return Properties.Resources.IMAGE_SUBSYSTEM_EFI_BOOT_SERVICE_DRIVER;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_EFI_RUNTIME_DRIVER:
                    return Properties.Resources.IMAGE_SUBSYSTEM_EFI_RUNTIME_DRIVER;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_EFI_ROM:
                    return Properties.Resources.IMAGE_SUBSYSTEM_EFI_ROM;
                case (UInt32)PESubsystemID.IMAGE_SUBSYSTEM_XBOX:
                    return Properties.Resources.IMAGE_SUBSYSTEM_XBOX;
                // Any code not listed, for example 16 or 4, is formatted into the undefined-value
                // resource, so that resource must hold a {0} placeholder or the ID is dropped from
                // the text.
                default:
                    return String.Format(Properties.Resources.IMAGE_SUBSYSTEM_UNDEFINED_VALUE, puintSubsystemID);
            }
        }

        #endregion Methods
    }
}
