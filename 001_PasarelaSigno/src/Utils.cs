using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Schema;
using System.Web.Services.Description;
using System.CodeDom.Compiler;
using System.Security.Principal;
using PasarelaSigno;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using PasarelaSigno.Log;
using System.Security.Authentication;
using System.Net.Security;
namespace PasarelaSigno.PlaTON
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://inti.notariado.org/XML")]
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
    [Serializable]
    public enum EMISORType
    {

        /// <remarks/>
        CGN,

        /// <remarks/>
        NOTARIA,
    }

}

namespace PasarelaSigno.ServiceDispatcher
{
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void processCompletedEventHandler(object sender, processCompletedEventArgs e); 
}


namespace PasarelaSigno.Log
{
    /// <summary>
    /// Clase que represanta un objeto de log.
    /// </summary>
    internal class Logger
    {
        public enum Levels
        {
            Critical = 0,
            Error = 1,
            Warning = 2,
            Info = 3,
            Debug = 4
        }

        public static string Path = @"c:\SignoGate.start.log";
        public static Levels Level = Levels.Debug;

        /// <summary>
        /// Escribe el texto pasado por parámetro en el fichero de log
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        /// <param name="level">Nivel de emergencia</param>
        private static void Log(string message, Levels level)
        {
            if (level <= Level)
            {
            try
            {
                if (!File.Exists(Path))
                {
                    var file = File.Create(Path);
                    file.Close();
                }

                File.AppendAllText(Path, string.Format("{0} [{1}] {2}\r\n", DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK"), level.ToString("G"), message));
            }
            catch
            {
            }
            }
        }

        /// <summary>
        /// Escribe en el nivel de depuración
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        public static void LogDebug(string message)
        {
            Log(message, Levels.Debug);
        }

        /// <summary>
        /// Escribe en el nivel de información
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        public static void LogInfo(string message)
        {
            Log(message, Levels.Info);
        }

        /// <summary>
        /// Escribe en el nivel de advertencia
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        public static void LogWarning(string message)
        {
            Log(message, Levels.Warning);
        }

        /// <summary>
        /// Escribe en el nivel de error
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        public static void LogError(string message)
        {
            Log(message, Levels.Error);
        }

        /// <summary>
        /// Escribe en el nivel de nivel crítico
        /// </summary>
        /// <param name="message">Texto a añadir al fichero</param>
        public static void LogCritical(string message)
        {
            Log(message, Levels.Critical);
        }

    }
}
