/*
 * Writes go to the router first through RouterKaydet, then to the SQLite row. RouterKaydet uses
 * the name→.id cache to choose between setting an existing router user and adding a new one, so
 * callers need an open connection and a freshly filled cache before adding, updating or deleting.
 * MikrotiktenAl copies router users into rows, and HmsdenAl turns hotel guests into users.
 * ZamaniGecmisHotSpotKullanicisiSil queues expired users in Ayarlar.Silinecekler and deletes each
 * one. Deletion only sets Durum to 2, and lookups of current users match Durum 0 or 1 alone. Most
 * public methods give 1, or 0 when any exception is caught, and the cause is dropped.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CyteTor.Class
{
    /// <summary>
    /// Hotspot users of a server, kept both in table HotSpotUser and on the server's router. The
    /// router work runs on the connection that MikrotikIslemleri.MikrotikKontrol opened, and
    /// Ayarlar.MikrotikHotspotUserListesi tells which names and .ids the router holds.
    /// </summary>
    class HotSpotUser
    {
        /// <summary>
        /// Adds a user to both the router and the table. A router refusal (Mikrotik.Komut throws on
        /// !trap) leaves no row and gives 0. An insert that fails after the router accepted the
        /// user also gives 0, and the router user stays. A name already in the cache is set over on
        /// the router rather than added twice.
        /// </summary>
        public static int HotspotUserEkle(int ServerId, string KullaniciAdi, string Sifre, string SonKullanimZamani, string TelefonNumarasi, int Durum, string Profil, int HmsdenGelen)
        {
            try
            {
                // Needs Ayarlar.connection open. With no connection, Send fails on the null stream
                // and the catch returns 0.
                RouterKaydet(KullaniciAdi, KullaniciAdi, Sifre, TelefonNumarasi, Durum, Profil);
                return SatirEkle(ServerId, KullaniciAdi, Sifre, SonKullanimZamani, TelefonNumarasi, Durum, Profil, HmsdenGelen);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Inserts the row alone, for a user that the router already holds as it is.
        /// </summary>
        private static int SatirEkle(int ServerId, string KullaniciAdi, string Sifre, string SonKullanimZamani, string TelefonNumarasi, int Durum, string Profil, int HmsdenGelen)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand("INSERT INTO HotSpotUser " +
                         "(ServerId,KullaniciAdi,Sifre,SonKullanimZamani,TelefonNumarasi,Profil,Durum,HmsdenGelen) " +
                         "VALUES (@ServerId,@KullaniciAdi,@Sifre,@SonKullanimZamani,@TelefonNumarasi,@Profil,@Durum,@HmsdenGelen)", connection))
                    {
                        // Null texts are stored as empty strings, so reads of these columns give
                        // "" either way.
                        command.Parameters.AddWithValue("@ServerId", ServerId);
                        command.Parameters.AddWithValue("@KullaniciAdi", KullaniciAdi ?? "");
                        command.Parameters.AddWithValue("@Sifre", Sifre ?? "");
                        command.Parameters.AddWithValue("@SonKullanimZamani", SonKullanimZamani ?? "");
                        command.Parameters.AddWithValue("@TelefonNumarasi", TelefonNumarasi ?? "");
                        command.Parameters.AddWithValue("@Profil", Profil ?? "");
                        command.Parameters.AddWithValue("@Durum", Durum);
                        command.Parameters.AddWithValue("@HmsdenGelen", HmsdenGelen);
                        command.ExecuteNonQuery();
                    }
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Updates by row Id. It reads the stored row to get the old user name, sets the router
        /// user found under that name, then rewrites the row's fields; ServerId and HmsdenGelen
        /// stay as they are. An Id with no row makes SatirGetir give null, indexing it throws, and
        /// 0 comes back with nothing changed.
        /// </summary>
        public static int HotspotUserGuncelle(int Id, string KullaniciAdi, string Sifre, string SonKullanimZamani, string TelefonNumarasi, int Durum, string Profil)
        {
            try
            {
                string[] eski = SatirGetir("SELECT * FROM HotSpotUser WHERE Id = @Id LIMIT 1", new SQLiteParameter("@Id", Id));
                // Column 2 of the row is taken as the stored user name. Looking up by the old name
                // keeps the same router item on a rename: updating "oda101" to "oda102" sets
                // name=oda102 on oda101's .id and moves the cache key.
                RouterKaydet(eski[2], KullaniciAdi, Sifre, TelefonNumarasi, Durum, Profil);
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand("UPDATE HotSpotUser SET KullaniciAdi = @KullaniciAdi, Sifre = @Sifre, " +
                         "SonKullanimZamani = @SonKullanimZamani, TelefonNumarasi = @TelefonNumarasi, Durum = @Durum, Profil = @Profil WHERE Id = @Id", connection))
                    {
                        command.Parameters.AddWithValue("@KullaniciAdi", KullaniciAdi ?? "");
                        command.Parameters.AddWithValue("@Sifre", Sifre ?? "");
                        command.Parameters.AddWithValue("@SonKullanimZamani", SonKullanimZamani ?? "");
                        command.Parameters.AddWithValue("@TelefonNumarasi", TelefonNumarasi ?? "");
                        command.Parameters.AddWithValue("@Durum", Durum);
                        command.Parameters.AddWithValue("@Profil", Profil ?? "");
                        command.Parameters.AddWithValue("@Id", Id);
                        command.ExecuteNonQuery();
                    }
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// item is "Id,KullaniciAdi": that name is removed from the router where it is there, and the
        /// row is marked deleted (Durum 2).
        /// </summary>
        public static int HotspotUserSil(string item)
        {
            try
            {
                // Splits into at most two parts, so "12,lobi,b" gives Id "12" and name "lobi,b". A
                // string with no comma has no second part, and the resulting IndexOutOfRange is
                // caught as 0.
                string[] parcalar = item.Split(new[] { ',' }, 2);
                // Only a cached name is removed on the router, so the cache must be fresh. A name
                // that is absent skips the router step but the row is still marked.
                if (Ayarlar.MikrotikHotspotUserListesi.ContainsKey(parcalar[1]))
                {
                    Mikrotik.Komut("/ip/hotspot/user/remove", "=.id=" + Ayarlar.MikrotikHotspotUserListesi[parcalar[1]][".id"]);
                    // Dropping the key stops a later RouterKaydet for this name from setting an
                    // .id the router no longer holds.
                    Ayarlar.MikrotikHotspotUserListesi.Remove(parcalar[1]);
                }
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    // The row is kept rather than deleted. KayitliKullanici and the expiry query
                    // match only Durum 0 and 1, so the same name can later come back as a new row.
                    using (SQLiteCommand command = new SQLiteCommand("UPDATE HotSpotUser SET Durum = 2 WHERE Id = @Id", connection))
                    {
                        command.Parameters.AddWithValue("@Id", parcalar[0].Trim());
                        command.ExecuteNonQuery();
                    }
                    // Gives 1 even when no row had that Id.
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The first row of the query, its columns as text in table order; null when there is none.
        /// </summary>
        public static string[] HotSpotUserGetir(string sql)
        {
            // The sql runs with no parameters, so any values must already be written into its
            // text.
            return SatirGetir(sql);
        }

        /// <summary>
        /// Lists the server's rows whose Durum is one of the comma-separated values, e.g. "0,1". An
        /// error ends the read early and returns the rows read so far, possibly none.
        /// </summary>
        public static List<MikrotikHotSpotUserListClass> HotSpotUserListele(int ServerId, string Durum)
        {
            List<MikrotikHotSpotUserListClass> HotSpotUserListesi = new List<MikrotikHotSpotUserListClass>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    // "0, 1" gives placeholders @Durum0,@Durum1 with the values "0" and "1" after
                    // Trim, and null becomes one empty value. Only the placeholder names go into
                    // the SQL text.
                    string[] durumlar = (Durum ?? "").Split(',');
                    string[] parametreler = new string[durumlar.Length];
                    for (int i = 0; i < durumlar.Length; i++)
                    {
                        parametreler[i] = "@Durum" + i.ToString();
                    }

                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM HotSpotUser WHERE ServerId = @ServerId AND Durum IN (" + string.Join(",", parametreler) + ")", connection))
                    {
                        command.Parameters.AddWithValue("@ServerId", ServerId);
                        for (int i = 0; i < durumlar.Length; i++)
                        {
                            command.Parameters.AddWithValue(parametreler[i], durumlar[i].Trim());
                        }
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // A NULL Durum makes Convert.ToInt32 throw, which ends the list at
                                // that row.
                                HotSpotUserListesi.Add(new MikrotikHotSpotUserListClass
                                {
                                    Id = dataReader["Id"].ToString(),
                                    KullaniciAdi = dataReader["KullaniciAdi"].ToString(),
                                    Sifre = dataReader["Sifre"].ToString(),
                                    SonKullanimZamani = dataReader["SonKullanimZamani"].ToString(),
                                    TelefonNumarasi = dataReader["TelefonNumarasi"].ToString(),
                                    Profil = dataReader["Profil"].ToString(),
                                    Durum = Convert.ToInt32(dataReader["Durum"])
                                });
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return HotSpotUserListesi;
        }

        /// <summary>
        /// Each router user with no Aktif or Pasif row on this server gets one, valid for a year.
        /// </summary>
        public static int MikrotiktenAl(int ServerId)
        {
            try
            {
                // This call also refills the name cache. It does not connect; with no connection
                // it yields no users, and the method returns 1 having added nothing.
                foreach (MikrotikHotSpotUserListClass kullanici in MikrotikIslemleri.MikrotikHotSpotUserList())
                {
                    // Rows with Durum 2 do not count, so a user deleted here but still on the
                    // router returns as a new row.
                    if (KayitliKullanici(ServerId, kullanici.KullaniciAdi) == null)
                    {
                        // Expiry is one year from now with the seconds written as 00, and
                        // HmsdenGelen is 0 (HmsdenAl passes 1). A 0 from SatirEkle is ignored and
                        // the loop goes on.
                        SatirEkle(ServerId, kullanici.KullaniciAdi, kullanici.Sifre, string.Format("{0:yyyy-MM-dd HH:mm:00}", DateTime.Now.AddYears(1)), kullanici.TelefonNumarasi, kullanici.Durum, kullanici.Profil, 0);
                    }
                }
                return 1;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Turns the hotel's in-house guests from TORRELIO into hotspot users of the server, while
        /// "Sistemi Kullan" is on with Pro (setting 4 holds the address) or Panel (setting 5). A guest
        /// whose room name the server already has updates that user's password and expiry.
        /// </summary>
        public static int HmsdenAl(int ServerId)
        {
            if (Ayarlar.SistemCheckBoxDurum != 1 || (Ayarlar.ProPanelRadioDurum != 1 && Ayarlar.ProPanelRadioDurum != 2))
            {
                return 0;
            }
            try
            {
                List<TorrelioVeriler> misafirler;
                using (WebClient istemci = new WebClient { Encoding = Encoding.UTF8 })
                {
                    string adres = Ayarlar.AyarGetir(Ayarlar.ProPanelRadioDurum == 1 ? 4 : 5);
                    // A JSON body of null gives a null list; the foreach then throws, and 0 is
                    // returned.
                    misafirler = JsonConvert.DeserializeObject<List<TorrelioVeriler>>(istemci.DownloadString(adres + "?otelKodu=" + Ayarlar.OtelKodu));
                }
                // The guests are downloaded before connecting. Any result but 1, a refused login
                // included, returns 0.
                if (MikrotikIslemleri.MikrotikKontrol() != 1)
                {
                    return 0;
                }
                // Refreshes the cache so RouterKaydet sets existing router users instead of adding
                // them again. The returned list is not needed.
                MikrotikIslemleri.MikrotikHotSpotUserList();
                foreach (TorrelioVeriler misafir in misafirler)
                {
                    // One unparsable checkout throws out of the loop. Guests handled before it
                    // stay written, and 0 is returned.
                    string cikis = string.Format("{0:yyyy-MM-dd HH:mm:ss}", Convert.ToDateTime(misafir.checkout, CultureInfo.InvariantCulture));
                    string[] kayit = KayitliKullanici(ServerId, misafir.roomName);
                    if (kayit == null)
                    {
                        // A new guest becomes a user named after the room, enabled (Durum 1), on
                        // profile "default", with no phone and expiring at checkout.
                        HotspotUserEkle(ServerId, misafir.roomName, misafir.mikrotikSifreleme, cikis, "", 1, "default", 1);
                    }
                    else
                    {
                        // An existing user keeps name, phone, Durum and profile from its row
                        // (indexes 2, 5, 7, 6) and takes the guest's password and checkout. The 0
                        // results of both calls are ignored, so one failing guest does not stop
                        // the rest.
                        HotspotUserGuncelle(Convert.ToInt32(kayit[0]), kayit[2], misafir.mikrotikSifreleme, cikis, kayit[5], Convert.ToInt32(kayit[7]), kayit[6]);
                    }
                }
                return 1;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Queues "Id,KullaniciAdi" in Ayarlar.Silinecekler for each Aktif or Pasif user of the
        /// selected server whose expiry has passed.
        /// </summary>
        public static int GunuGecmisKullaniciKontrol()
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    // The expiry is compared as text. This orders by time only while every stored
                    // value and @Simdi are written with the same fixed-width, year-first format
                    // string.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT Id, KullaniciAdi FROM HotSpotUser WHERE ServerId = @ServerId AND Durum IN (0,1) AND SonKullanimZamani < @Simdi", connection))
                    {
                        // The server is taken from the selection, not passed in, so one must be
                        // selected.
                        command.Parameters.AddWithValue("@ServerId", Ayarlar.SeciliServerId);
                        command.Parameters.AddWithValue("@Simdi", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // Appends without clearing. A second run queues the same items
                                // again, and the Distinct in ZamaniGecmisHotSpotKullanicisiSil
                                // absorbs the repeats.
                                Ayarlar.Silinecekler.Add(dataReader["Id"].ToString() + "," + dataReader["KullaniciAdi"].ToString());
                            }
                        }
                    }
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Deletes the selected server's expired users from the router and the list. With no server
        /// selected, or no router, nothing is done.
        /// </summary>
        public static int ZamaniGecmisHotSpotKullanicisiSil()
        {
            if (Ayarlar.SeciliServerId == 0 || MikrotikIslemleri.MikrotikKontrol() != 1)
            {
                return 0;
            }
            // The cache is refilled first because HotspotUserSil finds each router .id there.
            MikrotikIslemleri.MikrotikHotSpotUserList();
            GunuGecmisKullaniciKontrol();
            foreach (string item in Ayarlar.Silinecekler.Distinct().ToArray())
            {
                HotspotUserSil(item);
            }
            // The queue is cleared even when some deletions gave 0. Those rows keep Durum 0 or 1
            // with a past expiry, so the next run queues them again.
            Ayarlar.Silinecekler.Clear();
            return 1;
        }

        /// <summary>
        /// Adds the user on the router, or sets the router user found under eskiKullaniciAdi, and
        /// keeps Ayarlar.MikrotikHotspotUserListesi in step.
        /// </summary>
        private static void RouterKaydet(string eskiKullaniciAdi, string KullaniciAdi, string Sifre, string TelefonNumarasi, int Durum, string Profil)
        {
            // Durum 1 maps to disabled=no and any other value to disabled=yes, and the phone goes
            // into the comment. Example: Durum 0 with profile "default" gives =profile=default and
            // =disabled=yes.
            string[] ozellikler = { "=name=" + KullaniciAdi, "=password=" + Sifre, "=profile=" + Profil, "=comment=" + TelefonNumarasi, "=disabled=" + (Durum == 1 ? "no" : "yes") };
            object id;
            if (Ayarlar.MikrotikHotspotUserListesi.ContainsKey(eskiKullaniciAdi))
            {
                id = Ayarlar.MikrotikHotspotUserListesi[eskiKullaniciAdi][".id"];
                Mikrotik.Komut(new[] { "/ip/hotspot/user/set", "=.id=" + id }.Concat(ozellikler).ToArray());
                // The old key is removed even when the name is unchanged, because the line after
                // the branch writes the new key.
                Ayarlar.MikrotikHotspotUserListesi.Remove(eskiKullaniciAdi);
            }
            else
            {
                // The router answers an add with !done and =ret=, the new item's .id, which Komut
                // returns as the first dictionary's "ret".
                id = Mikrotik.Komut(new[] { "/ip/hotspot/user/add" }.Concat(ozellikler).ToArray())[0]["ret"];
            }
            // The entry holds only .id and name until the next refill, which is all that
            // RouterKaydet and HotspotUserSil read from it.
            Ayarlar.MikrotikHotspotUserListesi[KullaniciAdi] = new Dictionary<string, object> { { ".id", id }, { "name", KullaniciAdi } };
        }

        /// <summary>
        /// The server's Aktif or Pasif row of that user name, as HotSpotUserGetir gives it.
        /// </summary>
        private static string[] KayitliKullanici(int ServerId, string KullaniciAdi)
        {
            return SatirGetir("SELECT * FROM HotSpotUser WHERE ServerId = @ServerId AND KullaniciAdi = @KullaniciAdi AND Durum IN (0,1) LIMIT 1",
                new SQLiteParameter("@ServerId", ServerId), new SQLiteParameter("@KullaniciAdi", KullaniciAdi ?? ""));
        }

        /// <summary>
        /// Runs sql on a fresh connection and gives the first row's columns as text, with NULL as
        /// "". Null comes back both for no row and for any error, and callers cannot tell the two
        /// apart.
        /// </summary>
        private static string[] SatirGetir(string sql, params SQLiteParameter[] parametreler)
        {
            string[] bilgiler = null;
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                    {
                        command.Parameters.AddRange(parametreler);
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                bilgiler = new string[dataReader.FieldCount];
                                for (int i = 0; i < dataReader.FieldCount; i++)
                                {
                                    bilgiler[i] = dataReader[i].ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return bilgiler;
        }
    }
}
