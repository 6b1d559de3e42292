/*
 * Makes sure the 64-bit HKLM key Software\CALVILIO Microelectronics\Agora holds a "dmac" string
 * value. A random MAC-shaped string is written only when the value is missing or empty, so an
 * existing value is never replaced.
 */
using System;
using System.Security.Cryptography;
using CALVILIO.POS.Common.Extensions;
using CALVILIO.POS.Setup.Common;
using Microsoft.Win32;

namespace CALVILIO.POS.Setup.Common
{
    public static class DummyMac
    {
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();
        public static void GenerateIfNeeded()
        {
            try
            {
                // OpenOrCreate creates the key if it is absent. Any failure here or below is
                // logged as fatal, and the exception then thrown carries only a generic message,
                // so the cause is found in the log.
                using (var registryKey = Registry64.OpenOrCreate(RegistryHive.LocalMachine, @"Software\CALVILIO Microelectronics\Agora"))
                {
                    if (string.IsNullOrEmpty(registryKey.GetStringValue("dmac")))
                    {
                        registryKey.SetStringValue("dmac", CreatePseudoMac());
                    }
                }
            }
            catch (Exception e)
            {
                Util.Log.Fatal("No se ha podido configurar dmac", e);
                throw new System.Exception("No hay sido posible iniciar el proceso de instalación de Ágora.");
            }
        }

        private static string CreatePseudoMac()
        {
            // Builds "X" followed by eleven characters from the hex digit string, each picked with
            // Random.Next(0, 16). They are grouped as one character, then five colon-separated
            // pairs, for 17 characters in total.
            return $"X{"0123456789ABCDEF"[Random.Next(0, 16)]}:{"0123456789ABCDEF"[Random.Next(0, 16)]}{"0123456789ABCDEF"[Random.Next(0, 16)]}:{"0123456789ABCDEF"[Random.Next(0, 16)]}{"0123456789ABCDEF"[Random.Next(0, 16)]}:{"0123456789ABCDEF"[Random.Next(0, 16)]}{"0123456789ABCDEF"[Random.Next(0, 16)]}:{"0123456789ABCDEF"[Random.Next(0, 16)]}{"0123456789ABCDEF"[Random.Next(0, 16)]}:{"0123456789ABCDEF"[Random.Next(0, 16)]}{"0123456789ABCDEF"[Random.Next(0, 16)]}";
        }
    }
}
