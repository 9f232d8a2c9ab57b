/*
 * Turns one named privilege on or off in the current process's access token through advapi32.
 * First the name is resolved to a LUID, then the token is opened with adjust-privileges rights,
 * and finally a one-entry TOKEN_PRIVILEGES is applied. If any of these calls fails, the method
 * throws an Exception carrying the Win32 error text. The structs repeat the native field layouts
 * so they can marshal by value.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security.Principal;

namespace winEVVORIOEx.LIB
{
    class ProcessToken
    {
        public struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            /// <summary>
            /// SizeConst 1 marshals exactly one inline entry, which matches the PrivilegeCount of 1
            /// set below.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public LUID_AND_ATTRIBUTES[] Privileges;
        }

        public struct LUID_AND_ATTRIBUTES
        {
            public LUID LUID;
            public UInt32 Attributes;
        }

        public struct LUID
        {
            public UInt32 LowPart;
            public Int32 HighPart;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(SafeProcessHandle ProcessHandle, TokenAccessLevels DesiredAccess, out SafeAccessTokenHandle TokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool AdjustTokenPrivileges(SafeAccessTokenHandle TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState, uint BufferLength, IntPtr PreviousState, out uint ReturnLength);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out LUID lpLuid);

        public static void EnableDisablePrivilege(string PrivilegeName, bool EnableDisable)
        {
            LUID luidPrivilegeLUID;

            // A null system name looks the privilege up on the local machine, and an unknown
            // privilege name fails here.
            if (LookupPrivilegeValue(null, PrivilegeName, out luidPrivilegeLUID) == false)
                throw new Exception("EnableDisablePrivilege: LookupPrivilegeValue failed: " + Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()).Message);

            SafeAccessTokenHandle safeTokenHandle;
            if (OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().SafeHandle, TokenAccessLevels.AdjustPrivileges, out safeTokenHandle) == false)
                throw new Exception("EnableDisablePrivilege: OpenProcessToken failed: " + Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()).Message);

            TOKEN_PRIVILEGES tpPrivileges = new TOKEN_PRIVILEGES
            {
                PrivilegeCount = 1,
                Privileges = new LUID_AND_ATTRIBUTES[]
                   {
                    new LUID_AND_ATTRIBUTES
                    {
                        LUID = luidPrivilegeLUID,
                        Attributes = EnableDisable ? (uint)0x00000002 : (uint)0x00000000
                    }
                   }
            };

            // The using block disposes the token handle whether the adjustment succeeds or throws.
            using (safeTokenHandle)
            {
                uint rl;
                // A buffer length of 0 with a null PreviousState means the previous settings are
                // not returned.
                if (AdjustTokenPrivileges(safeTokenHandle, false, ref tpPrivileges, 0, IntPtr.Zero, out rl) == false)
                    throw new Exception("EnableDisablePrivilege: AdjustTokenPrivileges failed: " + Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()).Message);
            }
        }


    }
}
