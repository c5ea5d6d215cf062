/*
 * Custom installer action that keeps the product's registry Settings value across an upgrade,
 * moves a COM+ assembly through regsvcs and a helper assembly through the GAC, and puts a
 * configuration file at the root of drive C. Install saves Settings to a temporary file, clears
 * any earlier registrations and copies the ini file. Commit then registers both libraries and
 * writes the saved Settings back, deleting the temporary file. Uninstall removes the ini file, the
 * temporary file, the registry key and both registrations. Each step writes its progress to a
 * shared append-only log file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.EnterpriseServices.Internal;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;

namespace PasarelaSigno
{
/// <summary>
/// Install, Commit and Uninstall are the override points for installer tooling; the saved Settings
/// pass from Install to Commit through C:\RegSave.txt, not through the state dictionaries.
/// </summary>
[RunInstaller(true)]
public class ComInstaller : Installer
{
    /// <summary>
    /// Variables del instalador.
    /// </summary>
    /// 

    private string programa_regsvcs = @"%WINDIR%\Microsoft.NET\Framework\v2.0.50727\regsvcs.exe";
    /// <summary>
    /// The paths keep their environment variables unexpanded; each is expanded with
    /// ExpandEnvironmentVariables just before use, so it resolves on the target machine.
    /// </summary>
    private string[] libreriasCOM = { @"%ProgramFiles%\Ancert\PasarelaSigno\PasarelaSigno.dll" };
    private string[] libreriasGAC = { @"%ProgramFiles%\Ancert\PasarelaSigno\Microsoft.Web.Services2.dll" };
    /// <summary>
    /// This is a key into Context.Parameters; CopyFile joins its value directly to the file name,
    /// so the value must end with a path separator.
    /// </summary>
    private const string TARGET_DIR = "targetdir";

    private const string OUTPUT_FILE = @"c:\instalador.log";
    private enum Accion { INSTALAR, DESINSTALAR };

    /// <summary>
    /// Funciones del instalador.
    /// </summary>
    public override void Install(IDictionary stateSaver)
    {
        // Guardamos la CONFIGURACIÓN por si se actualiza de una versión inferior.
        string config = Convert.ToString(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\QUAVIFEN\PasarelaSigno", "Settings", String.Empty));
        // Convert.ToString turns the null that GetValue gives for a missing key into an empty
        // string, so a fresh install saves nothing.
        if (!String.IsNullOrEmpty(config))
        {
            StreamWriter sw = new StreamWriter(@"C:\RegSave.txt");
            sw.Write(config);
            sw.Close();
        }
        base.Install(stateSaver);
        // Unregistering first clears any registration left by an earlier version; the new
        // registration happens only in Commit.
        RegistrarLibreriasCOM(Accion.DESINSTALAR);
        RegistrarLibreriasGAC(Accion.DESINSTALAR);
        CopyFile();

    }


    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);
        // Failures here are logged and swallowed, so Commit itself does not fail and a partial
        // registration shows only in the log.
        try
        {
            RegistrarLibreriasCOM(Accion.INSTALAR);
            RegistrarLibreriasGAC(Accion.INSTALAR);
            if (File.Exists(@"C:\RegSave.txt"))
            {
                LogMessage("leyendo la copia del registro");
                using (Stream stream = File.Open(@"C:\RegSave.txt", FileMode.Open))
                {
                    string config = new System.IO.StreamReader(stream).ReadToEnd();
                    LogMessage("Setttings " + config);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\QUAVIFEN\PasarelaSigno", "Settings", config);
                    stream.Close();
                }
                // The file is deleted only after SetValue succeeds, so if writing the registry
                // throws, the saved copy stays on disk until Uninstall removes it.
                File.Delete(@"C:\RegSave.txt");
            }
        }
        catch (Exception ex)
        {
            LogMessage(ex.ToString());
        }
    }

    private void RegistrarLibreriasGAC(Accion accion)
    {
        try
        {
            // Publish does the GAC work in-process; one try wraps the whole loop, so an exception
            // on one library skips every library after it.
            Publish p = new Publish();
            string path;
            foreach (string lib in libreriasGAC)
            {
                path = Environment.ExpandEnvironmentVariables(lib);
                LogMessage("Procesando librería " + path + " (GAC " + accion + ")");
                if (accion == Accion.INSTALAR)
                    p.GacInstall(path);
                else
                    p.GacRemove(path);
            }
        }
        catch (Exception ex)
        {
            LogMessage(ex.ToString());
        }
    }
    public override void Uninstall(IDictionary savedState)
    {
        // Borramos el fichero de configuración.
        base.Uninstall(savedState);
        // base.Uninstall runs first; the leftover files are then removed only if they exist, so an
        // install that never reached Commit still uninstalls.
        if (File.Exists(@"C:\PasarelaWeb.ini"))
        {
            File.Delete(@"C:\PasarelaWeb.ini");
        }
        if (File.Exists(@"C:\RegSave.txt"))
        {
            File.Delete(@"C:\RegSave.txt");
        }
        // A key that does not exist is passed over, so the COM and GAC removal steps below still
        // run.
        Registry.LocalMachine.DeleteSubKeyTree(@"Software\QUAVIFEN\PasarelaSigno", false);
        RegistrarLibreriasCOM(Accion.DESINSTALAR);
        RegistrarLibreriasGAC(Accion.DESINSTALAR);
    }


    /// <summary>
    /// Copia los ficheros necesarios de configuración en la raiz de la unidad.
    /// </summary>
    private void CopyFile()
    {
        if (File.Exists(@"C:\PasarelaWeb.ini"))
        {
            File.Delete(@"C:\PasarelaWeb.ini");
        }
        // The overwrite flag is true, but the target was already deleted above, so the copy starts
        // from a clean file.
        File.Copy(this.Context.Parameters[TARGET_DIR] + @"PasarelaWeb.ini", @"C:\PasarelaWeb.ini", true);
    }

    /// <summary>
    /// Ejecuta la instalación de las librerias de nuestro componente.
    /// 
    /// </summary>
    private void RegistrarLibreriasCOM(Accion accion)
    {
        try
        {
            string op;
            string path;
            ProcessStartInfo procStartInfo;
            Process proc;
            string output;
            string error;

            foreach (string lib in libreriasCOM)
            {
                // An empty switch registers and "/u " unregisters; the expanded path is quoted
                // because the Program Files folder can contain spaces.
                op = accion == Accion.INSTALAR ? "" : "/u ";
                path = Environment.ExpandEnvironmentVariables(lib);
                LogMessage("Procesando librería " + path + " (COM " + accion + ")");

                // regsvcs is run with the working directory and environment of the installer
                // process, and the shell is bypassed so its streams can be redirected.
                procStartInfo = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(programa_regsvcs), op + "\"" + path + "\"");
                proc = new Process();
                proc.StartInfo = procStartInfo;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.Start();
                // Standard output is read to the end before standard error and the process is then
                // awaited; a nonzero exit code is only logged, never thrown.
                output = proc.StandardOutput.ReadToEnd();
                error = proc.StandardError.ReadToEnd();
                proc.WaitForExit();
                LogMessage(output);
                LogMessage(error);
                if (proc.ExitCode != 0)
                {
                    LogMessage("Código de error recibido " + proc.ExitCode);

                }
             }
        }
        catch (Exception ex)
        {
            LogMessage(ex.ToString());
        }
     }

    /// <summary>
    /// Registra la salida de la instalación en un fichero de log.
    /// </summary>
    /// <param name="message">Mensaje a guardar.</param>
    private static void LogMessage(string message)
    {
        // The log is opened in append mode, written with one line with a sortable local timestamp
        // and closed on each call, so the file is created on first use and never held open between
        // messages.
        StreamWriter sw = new StreamWriter(new FileStream(OUTPUT_FILE, FileMode.Append, FileAccess.Write));
        sw.WriteLine("[" + DateTime.Now.ToString("s") + "] " + message);
        sw.Close();
    }

     #region Create Shortcut

    /// <summary>
    /// Creates a new shortcut.
    /// </summary>
    /// <param name="folder">Folder to create shortcut in.</param>
    /// <param name="name">Name of shortcut (without file extension).</param>
    /// <param name="target">Shortcut target.</param>
    /// <param name="description">Shortcut description.</param>
    private void CreateShortcut(
        string folder,
        string name,
        string target,
        string description)
    {
        // ".lnk" is appended to the name, so callers pass it without an extension.
        string fileName = Path.Combine(folder, name + ".lnk");

        try
        {
            // Windows Script Host COM objects build the shortcut; any error is logged instead of
            // rethrown, so setup continues without the shortcut.
            IWshRuntimeLibrary.WshShell shell =
                new IWshRuntimeLibrary.WshShellClass();
            IWshRuntimeLibrary.IWshShortcut shortcut =
                (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(fileName);
            shortcut.TargetPath = target;
            shortcut.Description = description;
            shortcut.Save();
        }
        catch (Exception e)
        {
            LogMessage(string.Format(
                "The shortcut \"{0}\" could not be created.\n\n{1}",
                fileName, e.ToString()));
        }
    }

    #endregion Create Shortcut

    #region Delete Shortcut

    /// <summary>
    /// Deletes a shortcut.
    /// </summary>
    /// <param name="folder">Folder to delete shortcut from.</param>
    /// <param name="name">Name of shortcut to delete (without file extension).</param>
    private void DeleteShortcut(
        string folder,
        string name)
    {
        string fileName = Path.Combine(folder, name + ".lnk");
        FileInfo fileInfo = new FileInfo(fileName);

        // Deletion is tried only when the file exists, so a missing shortcut is passed over
        // silently and a failing delete is only logged.
        if (fileInfo.Exists)
        {
            try
            {
                fileInfo.Delete();
            }
            catch (Exception e)
            {
                LogMessage(string.Format(
                    "The shortcut \"{0}\" could not be deleted.\n\n{1}",
                    fileName, e.ToString()));
            }
        }
    }
    #endregion Delete Shortcut
}
}
