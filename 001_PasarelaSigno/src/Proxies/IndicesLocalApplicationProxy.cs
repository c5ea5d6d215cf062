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
            using (Process execProcess = new Process())
            {
                execProcess.StartInfo.FileName = GetProxyParameter("command");
                execProcess.StartInfo.Arguments = Request.Data;
                // CreateNoWindow holds only when the command is not started through the shell.
                execProcess.StartInfo.UseShellExecute = false;
                execProcess.StartInfo.CreateNoWindow = true;
                execProcess.Start();
                execProcess.WaitForExit();
                Response.Data = String.Format("{0}", execProcess.ExitCode);
            }
        }
    }
}
