/*
 * Reads and writes rows of the User table with the same pattern for every call: open a connection,
 * run one statement, dispose it, and catch every exception inside the method. The writers return 1
 * when the statement ran and 0 when anything threw. The readers return null, or the rows gathered
 * so far. Unlike servers, users are removed with a real DELETE, and the list method takes no
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace CyteTor.Class
{
    class Yonetici
    {
        Ayarlar Ayarlar = new Ayarlar();

        /// <summary>
        /// Returns Id, UserName, Password and OtelKodu in slots 0 to 3, or null when no row has
        /// that Id or the query throws; the int Id goes straight into the SQL text.
        /// </summary>
        public string[] YoneticiGetir(int YoneticiId)
        {
            string[] bilgiler = null;

            try
            {
                using(SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString)) 
                { 
                    connection.Open();
                    using(SQLiteCommand command = new SQLiteCommand("SELECT * FROM User WHERE Id="+YoneticiId.ToString()+" LIMIT 1", connection))
                    {
                        using(SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                bilgiler = new string[4];

                                bilgiler[0] = dataReader["Id"].ToString();
                                bilgiler[1] = dataReader["UserName"].ToString();
                                bilgiler[2] = dataReader["Password"].ToString();
                                bilgiler[3] = dataReader["OtelKodu"].ToString();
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

        /// <summary>
        /// Inserts one user with every value bound as a parameter, storing null arguments as empty
        /// strings.
        /// </summary>
        public int YoneticiEkle(string YoneticiAdi, string Sifre, string OtelKodu)
        {
            try
            {
                using(SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand("INSERT INTO User " +
                         "(UserName,Password,OtelKodu) " +
                         "VALUES (@UserName,@Password,@OtelKodu)", connection))
                    {
                        command.Parameters.AddWithValue("@UserName", YoneticiAdi ?? "");
                        command.Parameters.AddWithValue("@Password", Sifre ?? "");
                        command.Parameters.AddWithValue("@OtelKodu", OtelKodu ?? "");
                        command.ExecuteNonQuery();
                    }
                    // Any exception, such as a failed connection or an insert the table rejects,
                    // ends in the 0 below instead of reaching the caller.
                    return 1;
                }
            }
            catch
            {
                return 0;
            }
        }

        public int YoneticiSil(string YoneticiId)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();

                    string[] idler = (YoneticiId ?? "").Split(',');
                    string[] parametreler = new string[idler.Length];
                    for (int i = 0; i < idler.Length; i++)
                    {
                        parametreler[i] = "@Id" + i.ToString();
                    }

                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM User " +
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
        /// Replaces UserName, Password and OtelKodu on the row with the given Id; the Id goes into
        /// the SQL text, the other values are parameters, and 1 is returned whether or not a row
        /// matched.
        /// </summary>
        public int YoneticiGuncelle(int YoneticiId,string YoneticiAdi,string Sifre,string OtelKodu)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using(SQLiteCommand command=new SQLiteCommand ("UPDATE User SET UserName = @UserName, Password = @Password, OtelKodu = @OtelKodu WHERE Id = " + YoneticiId.ToString() + " LIMIT 1", connection))
                    {
                        command.Parameters.AddWithValue("@UserName", YoneticiAdi ?? "");
                        command.Parameters.AddWithValue("@Password", Sifre ?? "");
                        command.Parameters.AddWithValue("@OtelKodu", OtelKodu ?? "");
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
        /// Reads every User row with no filter and no ORDER BY, so the list comes back in whatever
        /// order SQLite returns.
        /// </summary>
        public List<YoneticiListesiClass> YoneticiListele()
        {
            List<YoneticiListesiClass> YoneticiListesiClass = new List<YoneticiListesiClass>();
            try
            {
                using(SQLiteConnection connection = new SQLiteConnection(Ayarlar.BaglantiString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM User", connection))
                    {
                        using(SQLiteDataReader dataReader=command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // A null or non-numeric Id makes Convert.ToInt32 throw; the catch
                                // below then returns only the users read before that row.
                                YoneticiListesiClass.Add(new YoneticiListesiClass
                                {
                                    Id = Convert.ToInt32(dataReader["Id"]),
                                    UserName = dataReader["UserName"].ToString(),
                                    Password = dataReader["Password"].ToString(),
                                    OtelKodu = dataReader["OtelKodu"].ToString()
                                });
                            }
                        } 
                    }
                }
            }
            catch
            {

            }
            return YoneticiListesiClass;
        }
    }

    /// <summary>
    /// Plain auto-property row model like ServerListesiClass, holding each user's Password exactly
    /// as it was read from the table.
    /// </summary>
    public class YoneticiListesiClass : System.Windows.DependencyObject
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OtelKodu { get; set; }
    }
}
