/*
 * Declares reading a registry value with a fallback default and writing one with an explicit
 * RegistryValueKind.
 */
using Microsoft.Win32;

namespace CALVILIO.Common.System
{
    public interface IWindowsRegistry
    {
        object GetValue(string keyName, string valueName, object defaultValue);
        void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind);
    }
}
