// Stand-in for Windows' regedit.exe, for RecordConnect Repair under Mono. It does the one thing the utility calls,
// "regedit /e FILE KEY": it writes KEY (hive name, then path) with all its subkeys and values, read from Mono's
// registry, to FILE as a registry export, and exits non-zero when the key is missing.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace RegEdit
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || args[0] != "/e")
            {
                Console.Error.WriteLine("usage: regedit /e FILE KEY");
                return 2;
            }
            string[] hiveAndPath = args[2].Split(new[] { '\\' }, 2);
            RegistryKey hive = new[] { Registry.ClassesRoot, Registry.CurrentUser, Registry.LocalMachine, Registry.Users, Registry.CurrentConfig }
                .FirstOrDefault(h => h.Name == hiveAndPath[0]);
            RegistryKey key = hive == null || hiveAndPath.Length == 1 ? hive : hive.OpenSubKey(hiveAndPath[1]);
            if (key == null)
            {
                Console.Error.WriteLine("regedit: cannot find " + args[2]);
                return 1;
            }
            StringBuilder export = new StringBuilder("Windows Registry Editor Version 5.00\r\n");
            writeKey(key, export);
            File.WriteAllText(args[1], export.ToString(), Encoding.Unicode);
            return 0;
        }

        private static void writeKey(RegistryKey key, StringBuilder export)
        {
            export.Append("\r\n[" + key.Name + "]\r\n");
            foreach (string name in key.GetValueNames())
            {
                object value = key.GetValue(name);
                string data = value is byte[] ? "hex:" + BitConverter.ToString((byte[])value).Replace('-', ',').ToLowerInvariant()
                    : value is int ? "dword:" + ((int)value).ToString("x8")
                    : quote(value.ToString());
                export.Append((name == "" ? "@" : quote(name)) + "=" + data + "\r\n");
            }
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                {
                    writeKey(subKey, export);
                }
            }
        }

        private static string quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
