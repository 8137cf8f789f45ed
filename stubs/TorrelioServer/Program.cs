// Stand-in for the TORRELIO hotel system: serves the guests of misafirler.json until Enter is pressed.
using System;
using System.IO;

namespace TorrelioServer
{
    public static class Program
    {
        /// <summary>Arguments: loopback address, port, and optionally the guest file.</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Kullanım: TorrelioServer.exe <adres> <port> [misafirler.json]   (ör. 127.0.0.1 8090)");
                return;
            }
            string dosya = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "misafirler.json");
            using (new TorrelioSunucusu(args[0], int.Parse(args[1]), File.ReadAllText(dosya)))
            {
                Console.WriteLine("TORRELIO http://" + args[0] + ":" + args[1] + "/pro ve /panel dinleniyor; durdurmak için Enter.");
                Console.ReadLine();
            }
        }
    }
}
