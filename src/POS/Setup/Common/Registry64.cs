using System;
using System.Runtime.InteropServices;
using System.Text;
using CALVILIO.POS.Setup.Common;
using Microsoft.Win32;

namespace CALVILIO.POS.Setup.Common
{
    /// <summary>
    /// P/Invoke wrapper over the Win32 registry API that always requests the 64-bit view with
    /// KEY_WOW64_64KEY. A 32-bit process therefore reads and writes the keys 64-bit components see,
    /// rather than the redirected WOW6432Node copy.
    /// </summary>
    public class Registry64
    {
        /// <summary>
        /// Closes a handle to the specified registry key.
        /// </summary>
        /// <param name="hKey">Handle to the key to be closed.</param>
        /// <returns>The function returns ERROR_SUCCESS if the function succeeds. To get 
        /// extended error information, call the GetLastError function.</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        static extern int RegCloseKey(IntPtr hKey);


        /// <summary>
        /// Creates the specified registry key and associates it with a class, at the 
        /// specified location.
        /// </summary>
        /// <param name="hKey">Handle to an open registry key. The parameter can also be 
        /// one of the following predefined handle values: HKEY_CLASSES_ROOT, 
        /// HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS.</param>
        /// <param name="lpSubKey">The name of the subkey that this function opens or 
        /// creates.</param>
        /// <param name="Reserved">This parameter is reserved and must be zero.</param>
        /// <param name="lpClass">The user-defined class type of this key. This parameter
        /// can be ignored.</param>
        /// <param name="dwOptions">This parameter can be one of the following values, or
        /// can take the REG_OPTION_BACKUP_RESTORE value.</param>
        /// <param name="samDesired">Specifies an ACCESS_MASK value that determines the
        /// access rights for the key. To open the key for access rights that depend on 
        /// whether the process is run in the context of the WOW64 x86 emulator, the
        /// calling process can also specify KEY_WOW64_32KEY or KEY_WOW64_64KEY.</param>
        /// <param name="lpSecurityAttributes">Pointer to a SECURITY_ATTRIBUTES structure 
        /// that determines whether the returned handle can be inherited by child processes.
        /// If lpSecurityAttributes is NULL, the handle cannot be inherited.</param>
        /// <param name="phkResult">Pointer to a variable that receives a handle to the
        /// opened or created key. If the key is not one of the predefined registry keys,
        /// call the RegCloseKey function after you have finished using the handle.</param>
        /// <param name="lpdwDisposition">Pointer to a variable that receives one of the 
        /// following disposition values: REG_CREATED_NEW_KEY, REG_OPENED_EXISTING_KEY.
        /// </param>
        /// <returns>If the function succeeds, the return value is ERROR_SUCCESS.
        /// If the function fails, the return value is a nonzero error code defined in
        /// Winerror.h. You can use the FormatMessage function with the FORMAT_MESSAGE_FROM_SYSTEM
        /// flag to get a generic description of the error.</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int RegCreateKeyEx(
            IntPtr hKey,
            string lpSubKey,
            int Reserved,
            string lpClass,
            RegOption dwOptions,
            RegSAM samDesired,
            IntPtr lpSecurityAttributes,
            out IntPtr phkResult,
            out RegResult lpdwDisposition);
        /// <summary>
        /// Opens the specified registry key.
        /// </summary>
        /// <param name="hKey">Handle to an open registry key. The parameter can also be 
        /// one of the following predefined handle values: HKEY_CLASSES_ROOT, 
        /// HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS.</param>
        /// <param name="lpSubKey">Pointer to a null-terminated string containing the
        /// name of the subkey to open.</param>
        /// <param name="dwOptions">Specifies a bit mask containing one of the following
        /// predefined values: - REG_OPTION_BACKUP_RESTORE (ignored in this function)
        /// - REG_OPTION_OPEN_LINK.</param>
        /// <param name="samDesired">Specifies an ACCESS_MASK value that determines the
        /// access rights for the key. To open the key for access rights that depend on 
        /// whether the process is run in the context of the WOW64 x86 emulator, the 
        /// calling process can also specify KEY_WOW64_32KEY or KEY_WOW64_64KEY.</param>
        /// <param name="phkResult">Pointer to a variable that receives a handle to the</param>
        /// <returns>If the function succeeds, the return value is ERROR_SUCCESS.
        /// If the function fails, the return value is a nonzero error code defined in
        /// Winerror.h. You can use the FormatMessage function with the FORMAT_MESSAGE_FROM_SYSTEM
        /// flag to get a generic description of the error.</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int RegOpenKeyEx(
            IntPtr hKey,
            string lpSubKey,
            RegOption dwOptions,
            RegSAM samDesired,
            out IntPtr phkResult);
        /// <summary>
        /// Sets the data and type of a specified value under a registry key.
        /// </summary>
        /// <param name="hKey">Handle to an open registry key. The key must have
        /// been opened with the KEY_SET_VALUE access right. For more information,
        /// see Registry Key Security and Access Rights.</param>
        /// <param name="lpValueName">The name of the value to be set.</param>
        /// <param name="reserved">This parameter is reserved and must be zero.</param>
        /// <param name="dwType">The type of data pointed to by the lpData parameter.</param>        
        /// <param name="lpData">Pointer to the buffer containing the data to be stored with
        /// the specified value name.</param>
        /// <param name="cbData">Size of the information pointed to by the lpData parameter, in bytes.</param>
        /// <returns>If the function succeeds, the return value is ERROR_SUCCESS.
        /// If the function fails, the return value is a nonzero error code defined in
        /// Winerror.h. You can use the FormatMessage function with the FORMAT_MESSAGE_FROM_SYSTEM
        /// flag to get a generic description of the error.</returns>
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegSetValueEx(
            IntPtr hKey,
            [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
            int reserved,
            RegistryValueKind dwType,
            IntPtr lpData,
            int cbData);

        /// <summary>
        /// Retrieves the type and data for the specified value name associated with an open registry key.
        /// </summary>
        /// <param name="hKey">Handle to an open registry key. The key must have been opened with the
        /// KEY_QUERY_VALUE access right.</param>
        /// <param name="lpValueName">The name of the registry value. If lpValueName is 
        /// not already present in the registry, the function returns ERROR_FILE_NOT_FOUND.</param>
        /// <param name="lpReserved">This parameter is reserved and must be NULL.</param>
        /// <param name="lpType">A pointer to a variable that receives a code indicating the type of
        /// data stored in the specified value.</param>
        /// <param name="lpData">A pointer to a buffer that receives the value's data.</param>
        /// <param name="lpcbData">A pointer to a variable that specifies the size of the buffer pointed
        /// to by the lpData parameter, in bytes.</param>
        /// <returns>If the function succeeds, the return value is ERROR_SUCCESS.
        /// If the function fails, the return value is a nonzero error code defined in
        /// Winerror.h. You can use the FormatMessage function with the FORMAT_MESSAGE_FROM_SYSTEM
        /// flag to get a generic description of the error.</returns>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int RegQueryValueEx(
            IntPtr hKey,
            string lpValueName,
            int lpReserved,
            out uint lpType,
            StringBuilder lpData,
            ref uint lpcbData);

        /// <summary>
        /// Values match the REG_OPTION_* constants taken by RegCreateKeyEx and RegOpenKeyEx.
        /// </summary>
        [Flags]
        private enum RegOption
        {
            NonVolatile = 0x0000,
            Volatile = 0x0001,
            CreateLink = 0x0002,
            BackupRestore = 0x0004,
            OpenLink = 0x0008,
        }

        /// <summary>
        /// Tells whether RegCreateKeyEx created the key or opened an existing one.
        /// </summary>
        private enum RegResult
        {
            CreatedNewKey = 0x00000001,
            OpenedExistingKey = 0x00000002
        }

        /// <summary>
        /// Access mask bits passed as samDesired. Read and Execute share one value, and WOW64_Res
        /// covers both view flags, so these are not independent bits.
        /// </summary>
        [Flags]
        public enum RegSAM
        {
            QueryValue = 0x00000001,
            SetValue = 0x00000002,
            CreateSubKey = 0x00000004,
            EnumerateSubKeys = 0x00000008,
            Notify = 0x00000010,
            CreateLink = 0x00000020,
            WOW64_32Key = 0x00000200,
            WOW64_64Key = 0x00000100,
            WOW64_Res = 0x00000300,
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f
        }

        private const RegSAM SAM_DESIRED = RegSAM.WOW64_64Key | RegSAM.AllAccess;

        #region Registry Exceptions

        /// <summary>
        /// Inteval function to check that the returned value from a win32 API
        /// call is correct before continuing.
        /// </summary>
        /// <param name="result">Return vlaue from win32 api.</param>
        /// <param name="message">Additional message to be passed to the exception.</param>
        static void CheckResult(int result, string message)
        {
            // Registry functions return 0 (ERROR_SUCCESS) or a Win32 error code. For example, 5 is
            // reported as 0x00000005.
            if (result != 0) { throw new InvalidOperationException(String.Format("{0}. Código de Error: 0x{1:X8}", message, result)); }
        }

        #endregion

        #region Registry Static Functions

        /// <summary>
        /// Create/Open 64 bit registry key.
        /// </summary>
        /// <param name="hive">This parameter can only be the Registry_Local_Machine constant.</param>
        /// <param name="path">Path after the root hive, naming does not account for the HKEY_LOCAL_MACHINE\ bit.</param>
        /// <returns>Handle returned from the RegCreateKeyEx function.</returns>
        public static RegistryKey OpenOrCreate(RegistryHive hive, string path)
        {
            IntPtr handle;
            RegResult result;
            // The RegistryHive value is the predefined HKEY handle. IntPtr(int) sign-extends it on
            // 64-bit, matching how Windows defines those handles. RegCreateKeyEx opens the key
            // when it already exists, so repeated calls return the existing key.
            int rcResult = RegCreateKeyEx(new IntPtr((int)hive), path, 0, null,
                RegOption.NonVolatile, SAM_DESIRED, IntPtr.Zero, out handle,
                out result);
            CheckResult(rcResult, $"No se puede abrir la clave {path}");
            return new RegistryKey(handle);
        }
        /// <summary>
        /// Unlike OpenOrCreate, any failure returns null instead of throwing, including a missing
        /// key or denied access, so callers must check. The 64-bit view flag is always added to the
        /// requested access.
        /// </summary>
        public static RegistryKey Open(RegistryHive hive, string path, RegSAM sam = RegSAM.AllAccess)
        {
            var result = RegOpenKeyEx(
                new IntPtr((int)hive),
                path,
                RegOption.NonVolatile,
                sam | RegSAM.WOW64_64Key,
                out var handle);
            if (result != 0)
            {
                return null;
            }

            return new RegistryKey(handle);
        }
        #endregion

        #region Registry Key Wrapper Class

        /// <summary>
        /// Holds one handle returned by OpenOrCreate or Open.
        /// </summary>
        public class RegistryKey : IDisposable
        {
            readonly IntPtr hKey;

            /// <summary>
            /// Internal hook, only this class should create new instances of this class.
            /// </summary>
            /// <param name="hKey">Handle of an open registry key.</param>
            public RegistryKey(IntPtr hKey)
            {
                // Rejecting zero here means every instance holds a handle from a successful open.
                if (hKey == IntPtr.Zero)
                {
                    throw new ArgumentException("No se puede crear una clave de registro si un handle válido");
                }

                this.hKey = hKey;
            }

            /// <summary>
            /// Used to free/close the key handles use the IDisposable pattern with
            /// using statement { using(...){} } to ensure that the key is always closed.
            /// </summary>
            public void Dispose()
            {
                if (hKey != IntPtr.Zero) { Registry64.RegCloseKey(hKey); }
            }

            public string GetStringValue(string name)
            {
                // The buffer holds 1024 characters, and the API takes its size in bytes. On return
                // the API overwrites keyMaxLen with the data size in bytes.
                uint keyMaxLen = 1024;
                var data = new StringBuilder((int)keyMaxLen);
                keyMaxLen *= sizeof(char);
                int result = RegQueryValueEx(hKey, name, 0, out var registryType, data, ref keyMaxLen);
                // A missing value gives null, so callers such as DummyMac treat absent and empty
                // alike with IsNullOrEmpty.
                if (result == 2)
                {
                    // File not found, no value here.
                    return null;
                }

                CheckResult(result, $"No se ha podido leer el valor {name}");
                return data.ToString();
            }
            public void SetStringValue(string name, string value)
            {
                // For single-byte ANSI text the byte count equals the character count plus one, so
                // the 17-character dmac needs 18 bytes.
                var length = value.Length + 1; // need to include the trailing null char
                // RegSetValueEx declares no CharSet, so it binds to the ANSI entry point. Name and
                // data are therefore both ANSI, stored as REG_SZ.
                var intPtrValue = Marshal.StringToHGlobalAnsi(value);
                int result = RegSetValueEx(
                    hKey,
                    name,
                    0,
                    RegistryValueKind.String,
                    intPtrValue,
                    length);
                Marshal.FreeHGlobal(intPtrValue);

                CheckResult(result, $"No se ha podido establecer el valor {name}");
            }
            public void SetValue(string name, int value)
            {
                // Pinned so the address given to the native call cannot move during it. Four bytes
                // are written as REG_DWORD.
                var v = GCHandle.Alloc(value, GCHandleType.Pinned);

                int result = RegSetValueEx(
                    hKey,
                    name,
                    0,
                    RegistryValueKind.DWord,
                    v.AddrOfPinnedObject(),
                    Marshal.SizeOf(typeof(int)));
                v.Free();
                CheckResult(result, $"No se ha podido establecer el valor {name}");
            }
        }

        #endregion
    }
}
