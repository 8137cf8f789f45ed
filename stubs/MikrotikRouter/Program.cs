// Stand-in for a MikroTik router: starts the RouterOS API server until Enter is pressed.
using System;

namespace MikrotikRouter
{
    public static class Program
    {
        /// <summary>Arguments: loopback address, API user name, API password.</summary>
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Kullanım: MikrotikRouter.exe <adres> <kullanıcı> <şifre>   (ör. 127.0.0.2 admin admin)");
                return;
            }
            using (new RouterSunucusu(args[0], args[1], args[2]))
            {
                Console.WriteLine("Router " + args[0] + ":8728 dinleniyor; durdurmak için Enter.");
                Console.ReadLine();
            }
        }
    }
}
