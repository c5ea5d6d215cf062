/*
 * COM-visible, IDispatch-only interface that exposes the library to late-bound clients as well as
 * to .NET callers. Most members take or return plain strings; SetDocumentos takes a string array
 * and SetTimeOut takes an int.
 */
using System;
using System.Runtime.InteropServices;

namespace PasarelaSigno
{
    /// <summary>
	/// Interface to PasarelaSigno
	/// Can be use with COM or DLL
    /// </summary>
    [Guid("ED0FEDCB-AAEA-40e4-91E3-57ECE3644532")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPasarelaSigno
    {
        #region Method Declarations
        /// <summary>
        /// Late-bound callers invoke members by these DispIds, so renumbering or reusing one
        /// changes which method existing clients reach.
        /// </summary>
        [DispId(1)]
        string Run(string source);

        [DispId(2)]
        string Init(string iniFileLocation);

        [DispId(3)]
        string DoService();

        [DispId(4)]
        string GetXmlResponse();

        [DispId(5)]
        void SetAplicacion(string application);

        [DispId(6)]
        void SetApiKey(string apikey);

        [DispId(7)]
        void SetCodigoNotario(string cuv);

        [DispId(8)]
        void SetDocumentos(string[] documentos);

        [DispId(9)]
        void SetEmisor(string issuer);

        [DispId(10)]
        void SetIdServicio(string id);

        [DispId(11)]
        void SetProveedor(string provider);

        [DispId(12)]
        void SetVersionAplicacion(string applicationVersion);

        [DispId(13)]
        string SetXmlFile(string path);

        [DispId(14)]
        string SetXmlString(string contents);

        [DispId(15)]
        void SetLogFile(string logFile);

        [DispId(16)]
        void SetLogLevel(string logLevel);

        [DispId(17)]
        void SetTimeOut(int timeOut);
        #endregion
    }
}
