/*
 * Reads and writes rows of the ServerListesi table in the SQLite database named by
 * Ayarlar.BaglantiString, opening a new connection for each call and disposing it on exit. Every
 * method catches its own exceptions: the writers return 1 or 0, and the readers return null or
 * whatever list they built. ServerGetir also copies the chosen server's IP, user name and password
 * into the shared Ayarlar settings, so code that reads those settings needs ServerGetir called
 * first. ServerSil only sets Durum to 0, and ServerListele filters by Durum, so removed rows stay
 * in the table.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Controls;

namespace CyteTor.Class
{
    class Server
    {
        Ayarlar Ayarlar = new Ayarlar();

        /// <summary>
        /// Returns a six-slot array in column order Id, ServerAdi, ServerIp, ServerUserName,
        /// ServerUserPass, Durum, or null when no row has that Id or the query throws.
        /// </summary>
        public static string[] ServerGetir(int ServerId)
        {
            string[] bilgiler = null;

            // Clearing the shared settings first means a missing row or a failed query leaves them
            // empty instead of holding the previously selected server's values.
            Ayarlar.ServerIp = "";
            Ayarlar.ServerKullaniciAdi = "";
            Ayarlar.ServerSifre = "";

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM ServerListesi WHERE Id=" + ServerId.ToString() + " LIMIT 1", connection))
                    {
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                bilgiler = new string[6];
                                bilgiler[0] = dataReader["Id"].ToString();
                                bilgiler[1] = dataReader["ServerAdi"].ToString();
                                bilgiler[2] = dataReader["ServerIp"].ToString();
                                bilgiler[3] = dataReader["ServerUserName"].ToString();
                                bilgiler[4] = dataReader["ServerUserPass"].ToString();
                                bilgiler[5] = dataReader["Durum"].ToString();

                                // These copies are made after the array is filled, so on success
                                // the shared settings match slots 2 to 4 of the returned array.
                                Ayarlar.ServerIp = dataReader["ServerIp"].ToString();
                                Ayarlar.ServerKullaniciAdi = dataReader["ServerUserName"].ToString();
                                Ayarlar.ServerSifre = dataReader["ServerUserPass"].ToString();
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // Null here covers both a missing row and any exception swallowed above, and callers
            // cannot tell the two apart.
            return bilgiler;
        }

        /// <summary>
        /// Inserts one server row, storing null strings as empty strings; returns 1 when the insert
        /// ran without throwing and 0 on any exception, including a failed connection.
        /// </summary>
        public int ServerEkle(string ServerAdi,string ServerIp,string ServerUserName,string ServerUserPass,int Durum=1)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    // Durum is an int written into the SQL as a quoted literal, so the default
                    // becomes '1', while the text columns go through parameters.
                    using (SQLiteCommand command = new SQLiteCommand("INSERT INTO ServerListesi " +
                         "(ServerAdi,ServerIp,ServerUserName,ServerUserPass,Durum) " +
                         "VALUES (@ServerAdi,@ServerIp,@ServerUserName,@ServerUserPass,'" + Durum.ToString() + "')", connection))
                    {
                        command.Parameters.AddWithValue("@ServerAdi", ServerAdi ?? "");
                        command.Parameters.AddWithValue("@ServerIp", ServerIp ?? "");
                        command.Parameters.AddWithValue("@ServerUserName", ServerUserName ?? "");
                        command.Parameters.AddWithValue("@ServerUserPass", ServerUserPass ?? "");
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
        /// Takes a comma-separated id list and sets Durum to 0 on each matching row instead of
        /// deleting it; returns 1 even when no id matched, because the affected-row count is
        /// ignored.
        /// </summary>
        public int ServerSil(string ServerId)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    // Each entry gets its own numbered placeholder: "3, 7" splits into "3" and "
                    // 7", becomes @Id0 and @Id1, and binds "3" and "7" after trimming. A null
                    // argument becomes one empty entry.
                    string[] idler = (ServerId ?? "").Split(',');
                    string[] parametreler = new string[idler.Length];
                    for (int i = 0; i < idler.Length; i++)
                    {
                        parametreler[i] = "@Id" + i.ToString();
                    }

                    using (SQLiteCommand command = new SQLiteCommand("UPDATE ServerListesi SET Durum=0 " +
                         "WHERE Id IN (" + string.Join(",", parametreler) + ")", connection))
                    {
                        for (int i = 0; i < idler.Length; i++)
                        {
                            command.Parameters.AddWithValue(parametreler[i], idler[i].Trim());
                        }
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
        /// Overwrites every editable column of the row with that Id; because Durum defaults to 1, a
        /// call that leaves it out sets a row marked 0 by ServerSil back to 1.
        /// </summary>
        public int ServerGuncelle(int ServerId, string ServerAdi, string ServerIp, string ServerUserName, string ServerUserPass, int Durum = 1)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    // Unlike in ServerEkle, Durum is bound as a parameter here; only the int Id
                    // goes into the SQL text.
                    using (SQLiteCommand command = new SQLiteCommand("UPDATE ServerListesi SET ServerAdi = @ServerAdi, ServerIp = @ServerIp, ServerUserName = @ServerUserName, ServerUserPass = @ServerUserPass, Durum = @Durum WHERE Id = " + ServerId.ToString() + " LIMIT 1", connection))
                    {
                        command.Parameters.AddWithValue("@ServerAdi", ServerAdi ?? "");
                        command.Parameters.AddWithValue("@ServerIp", ServerIp ?? "");
                        command.Parameters.AddWithValue("@ServerUserName", ServerUserName ?? "");
                        command.Parameters.AddWithValue("@ServerUserPass", ServerUserPass ?? "");
                        command.Parameters.AddWithValue("@Durum", Durum);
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

        public static List<ServerListesiClass> ServerListele(string Durum)
        {
            List<ServerListesiClass> ServerListesiClass = new List<ServerListesiClass>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    string[] durumlar = (Durum ?? "").Split(',');
                    string[] parametreler = new string[durumlar.Length];
                    for (int i = 0; i < durumlar.Length; i++)
                    {
                        parametreler[i] = "@Durum" + i.ToString();
                    }

                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM ServerListesi WHERE Durum IN (" + string.Join(",", parametreler) + ")", connection))
                    {
                        for (int i = 0; i < durumlar.Length; i++)
                        {
                            command.Parameters.AddWithValue(parametreler[i], durumlar[i].Trim());
                        }
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // Convert.ToInt32 throws on a null or non-numeric Id or Durum,
                                // which ends the loop, and the caller gets only the rows added
                                // before it.
                                ServerListesiClass.Add(new ServerListesiClass
                                {
                                    Id = Convert.ToInt32(dataReader["Id"]),
                                    ServerAdi = dataReader["ServerAdi"].ToString(),
                                    ServerIp = dataReader["ServerIp"].ToString(),
                                    ServerUserName = dataReader["ServerUserName"].ToString(),
                                    ServerUserPass = dataReader["ServerUserPass"].ToString(),
                                    Durum=Convert.ToInt32(dataReader["Durum"])
                                });
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return ServerListesiClass;
        }
    }

    /// <summary>
    /// Row model for list binding; it derives from DependencyObject, but its members are plain
    /// auto-properties rather than dependency properties, so setting them raises no change
    /// notification.
    /// </summary>
    public class ServerListesiClass : System.Windows.DependencyObject
    {
        public int Id { get; set; }
        public string ServerAdi { get; set; }
        public string ServerIp { get; set; }
        public string ServerUserName { get; set; }
        public string ServerUserPass { get; set; }
        public int Durum { get; set; }
    }
}
