/*
 * Passes registry reads and writes straight to the static Microsoft.Win32.Registry class, so
 * callers can depend on IWindowsRegistry instead. Key names are full paths that begin with a root
 * hive name.
 */
using Microsoft.Win32;

namespace CALVILIO.Common.System.Impl
{
    public class WindowsRegistry : IWindowsRegistry
    {
        public object GetValue(string keyName, string valueName, object defaultValue)
        {
            return Registry.GetValue(keyName, valueName, defaultValue);
        }

        public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
        {
            Registry.SetValue(keyName, valueName, value, valueKind);
        }
    }
}
