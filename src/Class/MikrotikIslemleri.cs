using System;
using System.Collections.Generic;

namespace CyteTor.Class
{
    class MikrotikIslemleri
    {
        /// <summary>
        /// 1 when a router connection is open, or when one to Ayarlar.ServerIp opens and the login
        /// with the server's user succeeds; 2 when the router refuses the login (the connection is
        /// closed again); 0 when the router cannot be reached.
        /// </summary>
        public static int MikrotikKontrol()
        {
            if (Ayarlar.con != null && Ayarlar.con.Connected)
            {
                return 1;
            }
            if (Mikrotik.MikrotikBaglan(Ayarlar.ServerIp) == 0)
            {
                return 0;
            }
            try
            {
                if (Mikrotik.Login(Ayarlar.ServerKullaniciAdi, Ayarlar.ServerSifre))
                {
                    return 1;
                }
                Mikrotik.Close();
                return 2;
            }
            catch
            {
                Mikrotik.Close();
                return 0;
            }
        }

        /// <summary>
        /// The router's hotspot users. Refills Ayarlar.MikrotikHotspotUserListesi (user name → that
        /// user's attributes, .id included). Without a connection the list is empty; a connection
        /// that fails on the way is closed, so the next check opens a new one.
        /// </summary>
        public static List<MikrotikHotSpotUserListClass> MikrotikHotSpotUserList()
        {
            List<MikrotikHotSpotUserListClass> kullanicilar = new List<MikrotikHotSpotUserListClass>();
            Ayarlar.MikrotikHotspotUserListesi.Clear();
            try
            {
                foreach (Dictionary<string, object> kullanici in Mikrotik.Komut("/ip/hotspot/user/print"))
                {
                    Ayarlar.MikrotikHotspotUserListesi[Deger(kullanici, "name")] = kullanici;
                    kullanicilar.Add(new MikrotikHotSpotUserListClass
                    {
                        Id = Deger(kullanici, ".id"),
                        KullaniciAdi = Deger(kullanici, "name"),
                        Sifre = Deger(kullanici, "password"),
                        Profil = Deger(kullanici, "profile"),
                        TelefonNumarasi = Deger(kullanici, "comment"),
                        Durum = Deger(kullanici, "disabled") == "true" ? 0 : 1
                    });
                }
            }
            catch
            {
                Mikrotik.Close();
            }
            return kullanicilar;
        }

        public static List<MikrotikHotSpotUserListClass> MikrotikHotSpotActiveUserList()
        {
            List<MikrotikHotSpotUserListClass> aktifler = new List<MikrotikHotSpotUserListClass>();
            try
            {
                foreach (Dictionary<string, object> aktif in Mikrotik.Komut("/ip/hotspot/active/print"))
                {
                    aktifler.Add(new MikrotikHotSpotUserListClass { Id = Deger(aktif, ".id"), KullaniciAdi = Deger(aktif, "user") });
                }
            }
            catch
            {
                Mikrotik.Close();
            }
            return aktifler;
        }

        /// <summary>
        /// The router leaves out attributes that are empty, such as a missing comment.
        /// </summary>
        private static string Deger(Dictionary<string, object> ozellikler, string ad)
        {
            return ozellikler.ContainsKey(ad) ? ozellikler[ad].ToString() : "";
        }
    }
}
