/*
 * Basic tests of the application layer on a fresh test database. They cover first-start setup and
 * a repeat run that keeps data, login setting the hotel code, the remember-me encryption round
 * trip, reading and writing settings, adding and removing admins and servers, and the remote
 * version check.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CyteTor.Class;
using Xunit;

namespace CyteTor.Tests
{
    public class TemelTestler : VeritabaniTesti
    {
        [Fact]
        public void IlkBaslangic_TablolariVeIlkHesabiKurar_IkinciCalismaVeriyiKorur()
        {
            // A fresh database is expected to hold these starting values for settings 1 to 3, and
            // some value for settings 4 and 5.
            Assert.Equal("5", Ayarlar.AyarGetir(1));
            Assert.Equal("0", Ayarlar.AyarGetir(2));
            Assert.Equal("0", Ayarlar.AyarGetir(3));
            Assert.NotNull(Ayarlar.AyarGetir(4));
            Assert.NotNull(Ayarlar.AyarGetir(5));
            new Ayarlar().AyarGuncelle(1, "30");
            new Yonetici().YoneticiEkle("resepsiyon", "1234", "1001");

            // Running setup a second time must succeed and keep the changed setting and the added
            // admin.
            Assert.Equal(1, Ayarlar.VeritabaniOlustur());

            Assert.Equal("30", Ayarlar.AyarGetir(1));
            Assert.Equal(new[] { "admin", "resepsiyon" }, new Yonetici().YoneticiListele().Select(y => y.UserName));
        }

        [Fact]
        public void Giris_DogruSifreOtelKodunuAlir_YanlisSifreReddedilir()
        {
            // OtelKodu is reset first so that the failed login is shown to leave it untouched.
            Ayarlar.OtelKodu = 0;
            Assert.Equal(0, new User().UserLogin("admin", "yanlis"));
            Assert.Equal(0, Ayarlar.OtelKodu);
            Assert.Equal(1, new User().UserLogin("admin", "admin"));
            Assert.Equal(1001, Ayarlar.OtelKodu);
        }

        [Fact]
        public void BeniHatirla_SifrelenenBilgiGeriCozulur()
        {
            Sifreleme sifreleme = new Sifreleme();
            // The Turkish letters check that the text survives encryption and decryption
            // unchanged.
            string sifreli = sifreleme.Encrypt("Çağrı Şen", true);
            Assert.NotEqual("Çağrı Şen", sifreli);
            Assert.Equal("Çağrı Şen", sifreleme.Decrypt(sifreli, true));
        }

        [Fact]
        public void ProgramAyarlari_KaydedilenDegerOkunur_OlmayanAyarNull()
        {
            Assert.Equal(1, new Ayarlar().AyarGuncelle(3, "2"));
            Assert.Equal("2", Ayarlar.AyarGetir(3));
            // An id with no stored setting gives null.
            Assert.Null(Ayarlar.AyarGetir(99));
        }

        [Fact]
        public void Yoneticiler_EklenirListelenirSilinir()
        {
            Yonetici yonetici = new Yonetici();
            Assert.Equal(1, yonetici.YoneticiEkle("gece", "5678", "1002"));
            YoneticiListesiClass eklenen = yonetici.YoneticiListele().Single(y => y.UserName == "gece");
            Assert.Equal("1002", eklenen.OtelKodu);

            Assert.Equal(1, yonetici.YoneticiSil(eklenen.Id.ToString()));

            Assert.Equal(new[] { "admin" }, yonetici.YoneticiListele().Select(y => y.UserName));
        }

        [Fact]
        public void Serverlar_EklenirDuzenlenirSilinenListedenCikar()
        {
            Server server = new Server();
            Assert.Equal(1, server.ServerEkle("Lobi", "127.0.0.9", "api", "gizli", 1));
            int id = Server.ServerListele("1").Single().Id;

            Assert.Equal(1, server.ServerGuncelle(id, "Lobi 2", "127.0.0.10", "api2", "gizli2", 1));
            // ServerGetir returns the row as strings in column order and also makes it the current
            // server, as ServerIp shows.
            Assert.Equal(new[] { id.ToString(), "Lobi 2", "127.0.0.10", "api2", "gizli2", "1" }, Server.ServerGetir(id));
            Assert.Equal("127.0.0.10", Ayarlar.ServerIp);

            Assert.Equal(1, server.ServerSil(id.ToString()));
            Assert.Empty(Server.ServerListele("1"));
            // The deleted server leaves the "1" listing but still shows under "0", so deletion
            // keeps the row.
            Assert.Single(Server.ServerListele("0"));
        }

        [Fact]
        public void GuncellemeKontrolu_SurumuOkur_CevapYoksaNull()
        {
            // Binding to port 0 lets the system pick a free port. The port is then released so
            // that HttpListener can take it.
            TcpListener bosPort = new TcpListener(IPAddress.Loopback, 0);
            bosPort.Start();
            int port = ((IPEndPoint)bosPort.LocalEndpoint).Port;
            bosPort.Stop();
            using (HttpListener sunucu = new HttpListener())
            {
                sunucu.Prefixes.Add("http://127.0.0.1:" + port + "/");
                sunucu.Start();
                // The thread answers exactly one request. The body "1100\n" is expected back
                // without the newline.
                new Thread(() =>
                {
                    HttpListenerContext istek = sunucu.GetContext();
                    byte[] govde = Encoding.ASCII.GetBytes("1100\n");
                    istek.Response.OutputStream.Write(govde, 0, govde.Length);
                    istek.Response.Close();
                }).Start();

                Assert.Equal("1100", Class.Version.RemoteVersion("http://127.0.0.1:" + port + "/versiyonKontrolV2.php"));
            }
            // Once the using block has disposed the listener nothing answers, and the check is
            // expected to give null.
            Assert.Null(Class.Version.RemoteVersion("http://127.0.0.1:" + port + "/versiyonKontrolV2.php"));
        }
    }
}
