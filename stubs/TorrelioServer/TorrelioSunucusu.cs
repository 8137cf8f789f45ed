// Stand-in for the TORRELIO hotel system (a server that cannot be had here): answers GET on /pro and
// /panel with the JSON array of the in-house guests of the hotel code asked for (?otelKodu=…).
using System;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace TorrelioServer
{
    public class TorrelioSunucusu : IDisposable
    {
        private readonly HttpListener dinleyici = new HttpListener();

        /// <summary>Hotel code → JSON array of its guests.</summary>
        public JObject Misafirler;
        /// <summary>How many guest lists were asked for.</summary>
        public int IstekSayisi;

        public TorrelioSunucusu(string ip, int port, string misafirlerJson)
        {
            Misafirler = JObject.Parse(misafirlerJson);
            dinleyici.Prefixes.Add("http://" + ip + ":" + port + "/");
            dinleyici.Start();
            new Thread(Dinle) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            dinleyici.Close();
        }

        private void Dinle()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext istek = dinleyici.GetContext();
                    string yol = istek.Request.Url.AbsolutePath.TrimEnd('/');
                    byte[] govde = new byte[0];
                    if (istek.Request.HttpMethod == "GET" && (yol == "/pro" || yol == "/panel"))
                    {
                        Interlocked.Increment(ref IstekSayisi);
                        JToken misafirler = Misafirler[istek.Request.QueryString["otelKodu"] ?? ""] ?? new JArray();
                        govde = Encoding.UTF8.GetBytes(misafirler.ToString());
                        istek.Response.ContentType = "application/json; charset=utf-8";
                    }
                    else
                    {
                        istek.Response.StatusCode = 404;
                    }
                    istek.Response.OutputStream.Write(govde, 0, govde.Length);
                    istek.Response.Close();
                }
            }
            catch (Exception)
            {
                // Dispose closed the listener.
            }
        }
    }
}
