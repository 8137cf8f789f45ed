/*
 * Keeps application-wide paths, version data and UI state in static fields, and reads and writes
 * rows of an Ayarlar table in a SQLite file under the user's Documents folder. Static initializers
 * run in textual order, so BaglantiString must stay above ZamanAyari, whose initializer already
 * queries the database. VeritabaniOlustur creates the folder and runs the schema script. Before
 * that has happened, AyarGetir swallows the failure and yields null. Settings are rows addressed
 * by integer Id: 1 holds the time value, and 2 and 3 hold the check box and radio states.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Threading;

namespace CyteTor
{
    class Ayarlar
    {
        public static string BelgelerimDizini = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static SQLiteConnection Baglanti = new SQLiteConnection("Data Source=TorrelioHotSpot.db;Version=3;");
        /// <summary>
        /// Every method here opens its own connection with this string. The file sits in a
        /// subfolder of the BelgelerimDizini path, which is initialized on the line above.
        /// </summary>
        public static string BaglantiString = "Data Source=" + Ayarlar.BelgelerimDizini + "\\TorrelioHotspot\\TorrelioHotSpot.db; Version=3;";
        public static double AnaPencereHeight = 0;
        public static int OtelKodu = 0;
        public string TempDizinYolu = Path.GetTempPath();
        public string SecurityKey = "YOUR_SECURITY_KEY"; 
        public string UygulamaAdi = "Torrelio Hotspot Sistemi"; 
        public string IndirmeDizini = BelgelerimDizini + "\\TorrelioHotspot\\";
        /// <summary>
        /// ProgramVersiyonu is static, so it is already set before any instance initializer runs.
        /// </summary>
        public string localVersion = ProgramVersiyonu;
        /// <summary>
        /// This runs for every new Ayarlar, so each page that creates one calls
        /// Class.Version.RemoteVersion. remoteURL is static and therefore set first, even though it
        /// is declared further down.
        /// </summary>
        public string remoteVersion = Class.Version.RemoteVersion(remoteURL + "versiyonKontrolV2.php");
        public string remoteFile = remoteURL + "Torrelio Hotspot Sistemi.msi";
        public static Assembly assembly = Assembly.GetExecutingAssembly();
        public static FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
        /// <summary>
        /// The value comes from the file version of the running assembly. The assembly and fvi
        /// fields must stay above this line because static initializers run in order.
        /// </summary>
        public static string ProgramVersiyonu = fvi.FileVersion;
        public static int SeciliServerId = 0;
        public static string ServerIp = "";
        public static string ServerKullaniciAdi = "";
        public static string ServerSifre = "";
        public static List<string> HmsdenGelen = new List<string>();
        public static List<string> Silinecekler = new List<string>();
        /// <summary>
        /// Holds 0 or 1. It mirrors the settings page check box and is saved as setting Id 2.
        /// </summary>
        public static int SistemCheckBoxDurum = 0;
        /// <summary>
        /// Holds 0 for no choice, or 1 or 2 for the two radio buttons. It is saved as setting Id 3.
        /// </summary>
        public static int ProPanelRadioDurum = 0;
        /// <summary>
        /// Loaded once, when the class is first used, from setting Id 1. A null from AyarGetir
        /// converts to 0.
        /// </summary>
        public static int ZamanAyari = Convert.ToInt32(Ayarlar.AyarGetir(1));
        public static Dictionary<string, Dictionary<string, object>> MikrotikHotspotUserListesi = new Dictionary<string, Dictionary<string, object>>();
        Class.Version Version = new Class.Version();

        /// <summary>
        /// Returns the AyarDeger text of the row whose Id is AyarId, opening and closing a fresh
        /// connection on each call.
        /// </summary>
        public static string AyarGetir(int AyarId)
        {
            string returnVal = null;
            try
            {
                using (SQLiteConnection db = new SQLiteConnection(BaglantiString))
                {
                    db.Open();
                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM Ayarlar WHERE Id=" + AyarId + " LIMIT 1", db))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A NULL column value comes back as an empty string, not null.
                                returnVal = reader["AyarDeger"].ToString();
                            }
                        }
                    }
                }
            }
            catch {}
            // A missing row and any exception, such as an absent file or table, both end in null.
            return returnVal;
        }

        /// <summary>
        /// Creates the folder of the file that BaglantiString names and runs TorrelioHotSpot.sql,
        /// shipped next to the executable, on it. The script only creates what is missing.
        /// </summary>
        public static int VeritabaniOlustur()
        {
            try
            {
                // The folder is taken from BaglantiString itself, so it matches the file that the
                // connection then opens or creates.
                Directory.CreateDirectory(Path.GetDirectoryName(new SQLiteConnectionStringBuilder(BaglantiString).DataSource));
                using (SQLiteConnection db = new SQLiteConnection(BaglantiString))
                {
                    db.Open();
                    using (SQLiteCommand komut = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorrelioHotSpot.sql")), db))
                    {
                        komut.ExecuteNonQuery();
                    }
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        public static DispatcherTimer SilineceKullaniciKontrolTimer;
        /// <summary>
        /// Writes Veri into AyarDeger of the row with AyarId. Returns 1 once the statement has run,
        /// even when no row has that Id, and 0 on any exception. Unlike AyarGetir it needs an
        /// instance, so callers hold an Ayarlar object.
        /// </summary>
        public int AyarGuncelle(int AyarId, string Veri)
        {
            try
            {
                using (SQLiteConnection db = new SQLiteConnection(BaglantiString))
                {
                    db.Open();
                    using (SQLiteCommand komut = new SQLiteCommand("UPDATE Ayarlar SET AyarDeger = @Veri  WHERE Id=" + AyarId + " ", db))
                    {
                        // A null Veri is stored as an empty string.
                        komut.Parameters.AddWithValue("@Veri", Veri ?? "");
                        komut.ExecuteNonQuery();
                    }
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        public static System.Windows.Forms.NotifyIcon BildirimIcon;
        private static string remoteURL = "https://updates.example/hotspot/";
        public static Stream connection;
        public static TcpClient con;
    }
}
