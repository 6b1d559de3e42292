using System;
using Microsoft.Win32;

namespace CALVILIO.POS.Licensing.Impl
{
    /// <summary>
    /// This machine's id: the dmac value that the setup keeps in the registry's 64-bit view.
    /// </summary>
    public class MachineIdGenerator
    {
        public string Generate()
        {
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = machine.OpenSubKey(@"Software\CALVILIO Microelectronics\Agora"))
            {
                var dmac = key?.GetValue("dmac") as string;
                if (string.IsNullOrEmpty(dmac))
                {
                    throw new InvalidOperationException("No se ha podido obtener el identificador de este equipo");
                }

                return dmac;
            }
        }
    }
}
