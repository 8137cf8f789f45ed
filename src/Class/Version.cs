using System.Net;

namespace CyteTor.Class
{
    class Version
    {
        /// <summary>
        /// Returns the body of the url, the newest version number as digits, or null when it cannot
        /// be read.
        /// </summary>
        public static string RemoteVersion(string url)
        {
            try
            {
                using (WebClient istemci = new WebClient())
                {
                    return istemci.DownloadString(url).Trim();
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
