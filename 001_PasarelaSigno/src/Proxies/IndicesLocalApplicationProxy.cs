using System;
using System.Diagnostics;

namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Extends the proxy class, being a locally installed application.
    /// </summary>
    internal class IndicesLocalApplicationProxy : Proxy
    {
        protected override void ProcessRequest()
        {
            Process execProcess = new Process();
            execProcess.StartInfo.FileName = GetProxyParameter("command");
            execProcess.StartInfo.Arguments = Request.Data;
            execProcess.StartInfo.CreateNoWindow = true;
            execProcess.Start();
            execProcess.WaitForExit();
            Response.Data = String.Format("{0}", execProcess.ExitCode);
        }
    }
}
