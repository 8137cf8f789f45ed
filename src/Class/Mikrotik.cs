using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace CyteTor.Class
{
    /// <summary>
    /// RouterOS API client over TCP port 8728. The connection lives in Ayarlar.con and
    /// Ayarlar.connection. A sentence is a list of words ended by a zero-length word; each word is
    /// preceded by its length.
    /// </summary>
    class Mikrotik
    {
        public static int MikrotikBaglan(string ip)
        {
            try
            {
                Ayarlar.con = new TcpClient();
                Ayarlar.con.Connect(ip, 8728);
                Ayarlar.connection = Ayarlar.con.GetStream();
                return 1;
            }
            catch
            {
                Close();
                return 0;
            }
        }

        public static bool Login(string user, string password)
        {
            Send("/login", false);
            Send("=name=" + user, false);
            Send("=password=" + password, true);
            return Read()[0].StartsWith("!done");
        }

        /// <summary>
        /// Writes one word; with endsentence true also the zero-length word that ends the sentence.
        /// </summary>
        public static void Send(string word, bool endsentence)
        {
            byte[] kelime = Encoding.UTF8.GetBytes(word);
            byte[] uzunluk = UzunlukKodla(kelime.Length);
            Ayarlar.connection.Write(uzunluk, 0, uzunluk.Length);
            Ayarlar.connection.Write(kelime, 0, kelime.Length);
            if (endsentence)
            {
                Ayarlar.connection.WriteByte(0);
            }
            Ayarlar.connection.Flush();
        }

        /// <summary>
        /// Reads the reply up to and including its !done or !fatal sentence: one string per sentence,
        /// its words joined with nothing between them.
        /// </summary>
        public static List<string> Read()
        {
            return CumleleriOku().Select(cumle => string.Join("", cumle)).ToList();
        }

        public static void Close()
        {
            try
            {
                if (Ayarlar.connection != null)
                {
                    Ayarlar.connection.Close();
                }
                if (Ayarlar.con != null)
                {
                    Ayarlar.con.Close();
                }
            }
            catch
            {

            }
            Ayarlar.connection = null;
            Ayarlar.con = null;
        }

        /// <summary>
        /// Sends a command word by word and reads the reply. Returns the attribute words
        /// (=name=value) of each reply sentence that carries any: the !re items, and the =ret= of
        /// !done (the .id of a new item). A !trap or !fatal reply throws with the router's message.
        /// </summary>
        public static List<Dictionary<string, object>> Komut(params string[] kelimeler)
        {
            for (int i = 0; i < kelimeler.Length; i++)
            {
                Send(kelimeler[i], i == kelimeler.Length - 1);
            }
            List<Dictionary<string, object>> cevap = new List<Dictionary<string, object>>();
            foreach (List<string> cumle in CumleleriOku())
            {
                Dictionary<string, object> ozellikler = new Dictionary<string, object>();
                foreach (string kelime in cumle.Skip(1).Where(k => k.StartsWith("=")))
                {
                    int ayrac = kelime.IndexOf('=', 1);
                    ozellikler[kelime.Substring(1, ayrac - 1)] = kelime.Substring(ayrac + 1);
                }
                if (cumle[0] == "!trap" || cumle[0] == "!fatal")
                {
                    throw new Exception(ozellikler.ContainsKey("message") ? ozellikler["message"].ToString() : cumle[0]);
                }
                if (ozellikler.Count > 0)
                {
                    cevap.Add(ozellikler);
                }
            }
            return cevap;
        }

        private static List<List<string>> CumleleriOku()
        {
            List<List<string>> cumleler = new List<List<string>>();
            List<string> cumle;
            do
            {
                cumle = new List<string>();
                for (string kelime = KelimeOku(); kelime != ""; kelime = KelimeOku())
                {
                    cumle.Add(kelime);
                }
                if (cumle.Count > 0)
                {
                    cumleler.Add(cumle);
                }
            }
            while (cumle.Count == 0 || (cumle[0] != "!done" && cumle[0] != "!fatal"));
            return cumleler;
        }

        private static string KelimeOku()
        {
            int ilk = ByteOku();
            // The count of high one bits (up to four) tells how many more length bytes follow.
            int ekBayt = ilk < 0x80 ? 0 : ilk < 0xC0 ? 1 : ilk < 0xE0 ? 2 : ilk < 0xF0 ? 3 : 4;
            long uzunluk = ekBayt == 4 ? 0 : ilk & (0xFF >> (ekBayt + 1));
            for (int i = 0; i < ekBayt; i++)
            {
                uzunluk = (uzunluk << 8) | (uint)ByteOku();
            }
            byte[] kelime = new byte[uzunluk];
            for (int okunan = 0; okunan < kelime.Length;)
            {
                int n = Ayarlar.connection.Read(kelime, okunan, kelime.Length - okunan);
                if (n <= 0)
                {
                    throw new IOException("Bağlantı kapandı");
                }
                okunan += n;
            }
            return Encoding.UTF8.GetString(kelime);
        }

        private static int ByteOku()
        {
            int b = Ayarlar.connection.ReadByte();
            if (b < 0)
            {
                throw new IOException("Bağlantı kapandı");
            }
            return b;
        }

        private static byte[] UzunlukKodla(int uzunluk)
        {
            if (uzunluk < 0x80)
            {
                return new[] { (byte)uzunluk };
            }
            if (uzunluk < 0x4000)
            {
                return BuyukSonlu(uzunluk | 0x8000, 2);
            }
            if (uzunluk < 0x200000)
            {
                return BuyukSonlu(uzunluk | 0xC00000, 3);
            }
            if (uzunluk < 0x10000000)
            {
                return BuyukSonlu((uint)uzunluk | 0xE0000000, 4);
            }
            return new byte[] { 0xF0 }.Concat(BuyukSonlu(uzunluk, 4)).ToArray();
        }

        private static byte[] BuyukSonlu(long deger, int baytSayisi)
        {
            byte[] baytlar = new byte[baytSayisi];
            for (int i = baytSayisi - 1; i >= 0; i--, deger >>= 8)
            {
                baytlar[i] = (byte)deger;
            }
            return baytlar;
        }
    }
}
