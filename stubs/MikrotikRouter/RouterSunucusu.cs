// Stand-in for a MikroTik router (a device, not rebuilt here): a RouterOS API server on port 8728
// of the address given, with one API user, keeping hotspot users and active sessions in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MikrotikRouter
{
    public class RouterSunucusu : IDisposable
    {
        private readonly TcpListener dinleyici;
        private readonly string apiKullanici;
        private readonly string apiSifre;
        private int sonId;

        /// <summary>Hotspot users, each as attribute name → value; .id is "*1", "*2", …</summary>
        public List<Dictionary<string, string>> Kullanicilar = new List<Dictionary<string, string>>();
        /// <summary>Active hotspot sessions (.id, user, address).</summary>
        public List<Dictionary<string, string>> Aktifler = new List<Dictionary<string, string>>();

        public RouterSunucusu(string ip, string kullanici, string sifre)
        {
            apiKullanici = kullanici;
            apiSifre = sifre;
            dinleyici = new TcpListener(IPAddress.Parse(ip), 8728);
            dinleyici.Start();
            new Thread(Dinle) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            dinleyici.Stop();
        }

        private void Dinle()
        {
            try
            {
                while (true)
                {
                    TcpClient istemci = dinleyici.AcceptTcpClient();
                    new Thread(() => Konus(istemci)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Dispose stopped the listener.
            }
        }

        private void Konus(TcpClient istemci)
        {
            bool girisYapildi = false;
            using (istemci)
            using (NetworkStream akis = istemci.GetStream())
            {
                try
                {
                    while (true)
                    {
                        List<string> cumle = CumleOku(akis);
                        if (cumle.Count == 0)
                        {
                            continue;
                        }
                        // Only words shaped as =name=value become attributes, and query words such
                        // as ?name=101 are dropped. Print therefore returns every row with every
                        // attribute, whereas RouterOS filters print replies by such queries.
                        Dictionary<string, string> ozellikler = cumle.Skip(1).Where(k => k.StartsWith("=") && k.IndexOf('=', 1) > 0)
                            .ToDictionary(k => k.Substring(1, k.IndexOf('=', 1) - 1), k => k.Substring(k.IndexOf('=', 1) + 1));
                        List<List<string>> cevap;
                        lock (Kullanicilar)
                        {
                            cevap = Cevapla(cumle[0], ozellikler, ref girisYapildi);
                        }
                        foreach (List<string> c in cevap)
                        {
                            CumleYaz(akis, c);
                        }
                    }
                }
                catch (IOException)
                {
                    // The client closed the connection.
                }
            }
        }

        private List<List<string>> Cevapla(string komut, Dictionary<string, string> ozellikler, ref bool girisYapildi)
        {
            List<List<string>> cevap = new List<List<string>>();
            List<string> bitti = new List<string> { "!done" };
            if (komut == "/login")
            {
                girisYapildi = Deger(ozellikler, "name") == apiKullanici && Deger(ozellikler, "password") == apiSifre;
                return girisYapildi ? new List<List<string>> { bitti } : Hata("invalid user name or password (6)");
            }
            if (!girisYapildi)
            {
                return Hata("not logged in");
            }
            Dictionary<string, string> kayit = Kullanicilar.FirstOrDefault(k => k[".id"] == Deger(ozellikler, ".id"));
            switch (komut)
            {
                case "/ip/hotspot/user/print":
                case "/ip/hotspot/active/print":
                    foreach (Dictionary<string, string> satir in komut == "/ip/hotspot/user/print" ? Kullanicilar : Aktifler)
                    {
                        cevap.Add(new[] { "!re" }.Concat(satir.Select(o => "=" + o.Key + "=" + o.Value)).ToList());
                    }
                    break;
                case "/ip/hotspot/user/add":
                    if (Deger(ozellikler, "name") == "" || Kullanicilar.Any(k => k["name"] == ozellikler["name"]))
                    {
                        return Hata("failure: already have user with this name");
                    }
                    kayit = new Dictionary<string, string> { { ".id", "*" + (++sonId).ToString("X") }, { "name", "" }, { "password", "" }, { "profile", "default" }, { "disabled", "false" } };
                    Kullanicilar.Add(kayit);
                    Yaz(kayit, ozellikler);
                    bitti.Add("=ret=" + kayit[".id"]);
                    break;
                case "/ip/hotspot/user/set":
                case "/ip/hotspot/user/remove":
                    if (kayit == null)
                    {
                        return Hata("no such item");
                    }
                    if (komut.EndsWith("remove"))
                    {
                        Kullanicilar.Remove(kayit);
                    }
                    else
                    {
                        Yaz(kayit, ozellikler);
                    }
                    break;
                default:
                    // Any command not listed above gets a !trap here. RouterOS itself serves many
                    // more, such as /ip/hotspot/active/remove.
                    return Hata("no such command prefix");
            }
            cevap.Add(bitti);
            return cevap;
        }

        /// <summary>Sets the given attributes; disabled takes yes/no and is printed as true/false.</summary>
        private static void Yaz(Dictionary<string, string> kayit, Dictionary<string, string> ozellikler)
        {
            foreach (KeyValuePair<string, string> ozellik in ozellikler.Where(o => o.Key != ".id"))
            {
                kayit[ozellik.Key] = ozellik.Key == "disabled" ? (ozellik.Value == "yes" || ozellik.Value == "true" ? "true" : "false") : ozellik.Value;
            }
        }

        private static List<List<string>> Hata(string mesaj)
        {
            return new List<List<string>> { new List<string> { "!trap", "=message=" + mesaj }, new List<string> { "!done" } };
        }

        private static string Deger(Dictionary<string, string> ozellikler, string ad)
        {
            return ozellikler.TryGetValue(ad, out string deger) ? deger : "";
        }

        private static List<string> CumleOku(Stream akis)
        {
            List<string> cumle = new List<string>();
            while (true)
            {
                long uzunluk = BaytOku(akis);
                // The high bits of the first byte tell how many length bytes follow: 10 one,
                // 110 two, 1110 three, 11110000 four.
                int ek = 0;
                while (ek < 4 && (uzunluk & (0x80 >> ek)) != 0)
                {
                    ek++;
                }
                uzunluk &= ek == 4 ? 0 : 0x7F >> ek;
                for (int i = 0; i < ek; i++)
                {
                    uzunluk = uzunluk * 256 + BaytOku(akis);
                }
                if (uzunluk == 0)
                {
                    return cumle;
                }
                byte[] kelime = new byte[uzunluk];
                for (int okunan = 0; okunan < uzunluk; okunan++)
                {
                    kelime[okunan] = (byte)BaytOku(akis);
                }
                cumle.Add(Encoding.UTF8.GetString(kelime));
            }
        }

        private static int BaytOku(Stream akis)
        {
            int b = akis.ReadByte();
            if (b < 0)
            {
                throw new IOException("closed");
            }
            return b;
        }

        private static void CumleYaz(Stream akis, List<string> cumle)
        {
            MemoryStream tampon = new MemoryStream();
            foreach (string kelime in cumle.Concat(new[] { "" }))
            {
                byte[] veri = Encoding.UTF8.GetBytes(kelime);
                long n = veri.Length;
                int ek = n < 0x80 ? 0 : n < 0x4000 ? 1 : n < 0x200000 ? 2 : n < 0x10000000 ? 3 : 4;
                long onEk = ek == 4 ? 0xF0L << 32 | n : n | ((0xF00L >> ek) & 0xFF) << (8 * ek);
                for (int i = ek; i >= 0; i--)
                {
                    tampon.WriteByte((byte)(onEk >> (8 * i)));
                }
                tampon.Write(veri, 0, veri.Length);
            }
            tampon.WriteTo(akis);
        }
    }
}
