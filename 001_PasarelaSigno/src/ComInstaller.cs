/*
 * Setup hooks that register the signing component with regsvcs and keep the per-user Settings
 * registry value across reinstallation. Install copies that value into a text file at the system
 * drive root, unregisters the library and grants the Users group rights on the settings key.
 * Commit registers the library again and writes the saved value back, then deletes the copy.
 * Uninstall unregisters the assembly from COM, removes the copy and the whole settings key, then
 * runs regsvcs with /u. Every step writes its progress and errors through LogMessage to a log in
 * the local application data folder.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.EnterpriseServices.Internal;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace PasarelaSigno
{
    [RunInstaller(true)]
    public class ComInstaller : Installer
    {
        private const string TargetDir = "targetdir";
        private const string ProgramaRegsvcs64 = @"%WINDIR%\Microsoft.NET\Framework64\v4.0.30319\regsvcs.exe";
        private const string ProgramaRegsvcs32 = @"%WINDIR%\Microsoft.NET\Framework\v4.0.30319\regsvcs.exe";
        private const string OutputFile = "SignoGate.Install.log";
        /// <summary>
        /// Each entry has its environment variables expanded only when it is processed, so
        /// %ProgramFiles% resolves according to the bitness of the installing process.
        /// </summary>
        private readonly string[] libreriasCom = new[] { @"%ProgramFiles%\Quavifen\PasarelaSigno\PasarelaSigno.dll" };
        private static string ProgramaRegsvcs
        {
            // Environment.Is64BitOperatingSystem is true even inside a 32-bit process, so on a
            // 64-bit Windows the Framework64 copy is always chosen.
            get { return Environment.Is64BitOperatingSystem ? ProgramaRegsvcs64 : ProgramaRegsvcs32; }
        }

        /// <summary>
        /// Install method called when invoking from installUtil.exe
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {

            // Registry.GetValue gives null when the key is missing and the empty default when the
            // value is missing, and the cast gives null for a non-string value; in all three cases
            // no backup file is written.
            var registryValue = Registry.GetValue(@"HKEY_CURRENT_USER\Software\QUAVIFEN\PasarelaSigno", "Settings", string.Empty) as string;
            if (!string.IsNullOrEmpty(registryValue))
            {
                // Substring(0, 3) keeps only the drive root of the system directory, e.g.
                // "C:\Windows\system32" gives "C:\", which is where Commit and Uninstall look for
                // the same file.
                var fileReg = new StreamWriter(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt"));
                fileReg.Write(registryValue);
                fileReg.Close();
            }
            base.Install(stateSaver);
            // Any existing regsvcs registration is removed here, so Commit starts by registering
            // the library fresh.
            RegistrarLibreriasCom(Accion.Desinstalar);
            RegistrarLibreriasGac(Accion.Desinstalar);
            // The key is opened writable only if it already exists; if there are no saved settings
            // it is null and the permission step is skipped.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\QUAVIFEN\PasarelaSigno", true))
            if (key != null)
            {
                var sI = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                var subKeyPermissions = new RegistrySecurity();
                // The rule lets Users read, set and enumerate values and create subkeys, but
                // grants no delete rights.
                subKeyPermissions.AddAccessRule(new RegistryAccessRule(sI, RegistryRights.QueryValues | RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.EnumerateSubKeys | RegistryRights.Notify | RegistryRights.ReadPermissions, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
                key.SetAccessControl(subKeyPermissions);
            }
        }

        /// <summary>
        /// Commit method called when invoking from installUtil.exe
        /// </summary>
        /// <param name="savedState"></param>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);

            // Failures in registration or in restoring settings are only logged, so Commit
            // completes even if regsvcs or the file read fails.
            try
            {
                RegistrarLibreriasCom(Accion.Instalar);
                RegistrarLibreriasGac(Accion.Instalar);

                if (File.Exists(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt")))
                {
                    LogMessage("Leyendo la copia del registro");
                    using (Stream file = File.Open(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt"), FileMode.Open))
                    {
                        string registryValue = new StreamReader(file).ReadToEnd();
                        LogMessage("Settings " + registryValue);
                        // Registry.SetValue creates the key if it is missing, so the settings come
                        // back even after Uninstall removed the key tree.
                        Registry.SetValue(@"HKEY_CURRENT_USER\Software\QUAVIFEN\PasarelaSigno", "Settings", registryValue);
                        file.Close();
                    }

                    // The delete runs after the using block has closed the stream, so the file is
                    // no longer held open.
                    File.Delete(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt"));
                }
            }
            catch (Exception ex)
            {
                LogMessage(ex.ToString());
            }
            
        }

        private void RegistrarLibreriasGac(Accion accion)
        {
            try
            {
                var publish = new Publish();
            }
            catch (Exception ex)
            {
                LogMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Uninstall method called when invoking from installUtil.exe
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            System.Runtime.InteropServices.RegistrationServices regSrv = new System.Runtime.InteropServices.RegistrationServices();
            // A false return from UnregisterAssembly throws InstallException, which stops the
            // uninstall before the backup file and registry key are removed.
            if (!regSrv.UnregisterAssembly(this.GetType().Assembly))
            {
                throw new InstallException("Failed To Unregister for COM");
            }

            if (File.Exists(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt")))
            {
                File.Delete(Path.Combine(Environment.SystemDirectory.Substring(0, 3), "SignoGate.Registry.txt"));
            }

            // The existence check matters because DeleteSubKeyTree throws when the key is absent.
            if (Registry.CurrentUser.OpenSubKey(@"Software\QUAVIFEN\PasarelaSigno") != null)
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\QUAVIFEN\PasarelaSigno");
            }

            RegistrarLibreriasCom(Accion.Desinstalar);

        }

        private void RegistrarLibreriasCom(Accion accion)
        {
            try
            {
                // On uninstall the arguments become /u "<expanded path>"; the quotes keep a path
                // with spaces as one argument.
                var operacion = accion == Accion.Instalar ? "" : "/u ";

                foreach (string libraryCom in libreriasCom)
                {
                    var library = Environment.ExpandEnvironmentVariables(libraryCom);
                    LogMessage("Procesando librería " + library + " (COM " + accion + ")");
                    var regProc = new Process
                    {
                        StartInfo =
                        {
                            FileName = Environment.ExpandEnvironmentVariables(ProgramaRegsvcs),
                            Arguments = operacion + "\"" + library + "\"",
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardError = true,
                            RedirectStandardOutput = true
                        }
                    };

                    regProc.Start();
                    // Both outputs are read while regsvcs runs, so a full pipe cannot block it.
                    // Each nonblank line of stdout, then of stderr, is logged.
                    var error = regProc.StandardError.ReadToEndAsync();
                    string output = regProc.StandardOutput.ReadToEnd();
                    // WaitForExit runs only after stdout has been read to the end, so it returns
                    // once regsvcs exits.
                    regProc.WaitForExit();

                    // Splitting on '\n' leaves a trailing '\r' on Windows lines, e.g. "a\r\nb\r\n"
                    // gives "a\r", "b\r" and "", and only the final empty piece is skipped.
                    foreach (string line in output.Split('\n'))
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            LogMessage(line);
                        }
                    }

                    // error.Result blocks until the background read of stderr has finished.
                    foreach (string line in error.Result.Split('\n'))
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            LogMessage(line);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Here only the message is logged, not the full exception text that Commit writes.
                LogMessage(ex.Message);
            }
        }

        private enum Accion
        {
            Instalar,
            Desinstalar
        }
        /// <summary>
        /// Each call opens the log, appends one line and closes it again, so no handle stays open
        /// between setup steps; FileMode.Append creates the file if it is absent.
        /// </summary>
        private static void LogMessage(string message)
        {
            using (var stream = new FileStream(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), OutputFile),
                    FileMode.Append,
                    FileAccess.Write))
            {
                using (var sw = new StreamWriter(stream))
                {
                    // The "s" format gives a sortable timestamp such as yyyy-MM-ddTHH:mm:ss.
                    sw.WriteLine("[" + DateTime.Now.ToString("s") + "] " + message);
                    sw.Close();
                }
            }
        }

        #region Desinstalar iconos en el escritorio

        private void CreateShortcut(
                   string folder,
                   string name,
                   string target,
                   string description
               )
        {
            var path = Path.Combine(folder, name + ".lnk");

            try
            {
            }
            catch (Exception ex)
            {
                LogMessage(string.Format(
                    "The shortcut \"{0}\" could not be created.\n\n{1}",
                    path,
                    ex.Message
                ));
            }
        }

        private void DeleteShortcut(string folder, string name)
        {
            var path = Path.Combine(folder, name + ".lnk");
            // A missing shortcut is ignored, and a failed delete is logged instead of thrown, so
            // it cannot abort setup.
            var fi = new FileInfo(path);
            if (fi.Exists)
            {
                try
                {
                    fi.Delete();
                }
                catch (Exception ex)
                {
                    LogMessage(string.Format(
                        "The shortcut \"{0}\" could not be deleted.\n\n{1}",
                        path,
                        ex.Message
                    ));
                }
            }
        }
        #endregion
    }
}
