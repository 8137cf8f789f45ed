using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;

namespace CyteTor.Class
{
    class ProgramUpdate
    {
        /// <summary>
        /// Downloads the installer into IndirmeDizini under fileName, starts it and closes the
        /// program; returns 0 when the download fails.
        /// </summary>
        public int BeginDownload(string remoteFile, string IndirmeDizini, string remoteVersion, string fileName)
        {
            try
            {
                Directory.CreateDirectory(IndirmeDizini);
                string dosya = Path.Combine(IndirmeDizini, fileName);
                using (WebClient istemci = new WebClient())
                {
                    istemci.DownloadFile(remoteFile, dosya);
                }
                Process.Start(dosya);
                Application.Current.Shutdown();
                return 1;
            }
            catch
            {
                return 0;
            }
        }
    }
}
