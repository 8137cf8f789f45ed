/*
 * Checks a user name and password against the User table in the SQLite database at
 * Ayarlar.BaglantiString. On a match, it stores that row's OtelKodu in the static Ayarlar.OtelKodu
 * so the rest of the program can use it.
 */
using System;
using System.Data.SQLite;

namespace CyteTor
{
    class User
    {
        Ayarlar Ayarlar = new Ayarlar();
        public int UserAdd()
        {
            return 1;
        }
        public int UserUpdate()
        {
            return 1;
        }
        public int UserDelete()
        {
            return 1;
        }
        public int UserGet()
        {
            return 1;
        }
        /// <summary>
        /// Returns 1 when a row matches both values and 0 otherwise. Null arguments are sent as
        /// empty strings, and database errors are not caught here, so they reach the caller.
        /// </summary>
        public int UserLogin(string UserName, string UserPassword)
        {
            using (SQLiteConnection veritabani = new SQLiteConnection(CyteTor.Ayarlar.BaglantiString))
            {
                veritabani.Open();
                using (SQLiteCommand komut = new SQLiteCommand("SELECT * FROM User WHERE UserName = @UserName AND Password = @Password LIMIT 1", veritabani))
                {
                    komut.Parameters.AddWithValue("@UserName", UserName ?? "");
                    komut.Parameters.AddWithValue("@Password", UserPassword ?? "");
                    using (SQLiteDataReader oku = komut.ExecuteReader())
                    {                        
                        if (oku.Read())
                        {
                            // This is set only on success, so a failed attempt leaves any earlier
                            // OtelKodu unchanged.
                            CyteTor.Ayarlar.OtelKodu = Convert.ToInt32(oku["OtelKodu"]);
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
            }
        }
    }
}
