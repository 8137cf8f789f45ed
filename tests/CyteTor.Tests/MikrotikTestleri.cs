/*
 * Tests the RouterOS API client layer against a stub on 127.0.0.2. MikrotikKontrol's result codes
 * are checked: 1 when logged in, 2 for a wrong password, 0 when nothing answers. Reading hotspot
 * users and active sessions, and the raw Send/Read pair used by the test window, are also covered.
 */
using System.Collections.Generic;
using System.Linq;
using CyteTor.Class;
using MikrotikRouter;
using Xunit;

namespace CyteTor.Tests
{
    public class MikrotikTestleri : VeritabaniTesti
    {
        private readonly RouterSunucusu router = new RouterSunucusu("127.0.0.2", "api", "gizli");

        public override void Dispose()
        {
            base.Dispose();
            router.Dispose();
        }

        [Fact]
        public void ServerSecimi_DogruSifre1_YanlisSifre2_CevapYoksa0()
        {
            // A wrong password gives 2 and leaves Ayarlar.con null.
            int id = ServerSec("127.0.0.2", "api", "yanlis");
            Assert.Equal(2, MikrotikIslemleri.MikrotikKontrol());
            Assert.Null(Ayarlar.con);

            new Server().ServerGuncelle(id, "Resepsiyon", "127.0.0.2", "api", "gizli");
            // ServerGetir loads the corrected server into the current settings, which the next
            // check reads.
            Server.ServerGetir(id);
            Assert.Equal(1, MikrotikIslemleri.MikrotikKontrol());

            Mikrotik.Close();
            Ayarlar.ServerIp = "127.0.0.250";
            Assert.Equal(0, MikrotikIslemleri.MikrotikKontrol());
        }

        [Fact]
        public void KullaniciListesi_RouterdakileriVerir_SozluguDoldurur()
        {
            router.Kullanicilar.Add(new Dictionary<string, string> { { ".id", "*7" }, { "name", "101" }, { "password", "p1" }, { "profile", "default" }, { "disabled", "true" } });
            // The stale key must vanish, because the refreshed dictionary holds exactly the
            // router's users keyed by name.
            Ayarlar.MikrotikHotspotUserListesi["eski"] = new Dictionary<string, object>();
            ServerSec("127.0.0.2", "api", "gizli");
            Assert.Equal(1, MikrotikIslemleri.MikrotikKontrol());

            MikrotikHotSpotUserListClass kullanici = MikrotikIslemleri.MikrotikHotSpotUserList().Single();

            // The stub user has no comment, so the phone is expected to be "", and disabled=true
            // maps to status 0.
            Assert.Equal(new[] { "*7", "101", "p1", "default", "" }, new[] { kullanici.Id, kullanici.KullaniciAdi, kullanici.Sifre, kullanici.Profil, kullanici.TelefonNumarasi });
            Assert.Equal(0, kullanici.Durum);
            Assert.Equal(new[] { "101" }, Ayarlar.MikrotikHotspotUserListesi.Keys);
            Assert.Equal("*7", Ayarlar.MikrotikHotspotUserListesi["101"][".id"]);
        }

        [Fact]
        public void AktifListe_RouterinOturumlariniVerir_BaglantisizBosDoner()
        {
            // Before any connection exists, both lists are expected to come back empty rather than
            // throw.
            Assert.Empty(MikrotikIslemleri.MikrotikHotSpotActiveUserList());
            Assert.Empty(MikrotikIslemleri.MikrotikHotSpotUserList());
            router.Aktifler.Add(new Dictionary<string, string> { { ".id", "*A1" }, { "user", "204" }, { "address", "10.5.50.3" } });
            ServerSec("127.0.0.2", "api", "gizli");
            MikrotikIslemleri.MikrotikKontrol();

            MikrotikHotSpotUserListClass aktif = MikrotikIslemleri.MikrotikHotSpotActiveUserList().Single();

            Assert.Equal("*A1", aktif.Id);
            Assert.Equal("204", aktif.KullaniciAdi);
        }

        [Fact]
        public void TestPenceresi_TekKelimelikKomutuGonderir_CevabiEsittirIleBolunur()
        {
            Assert.Equal(1, Mikrotik.MikrotikBaglan("127.0.0.2"));
            // The stub keeps the login flag per connection, so a failed login followed by a
            // correct one on the same socket succeeds.
            Assert.False(Mikrotik.Login("api", "yanlis"));
            Assert.True(Mikrotik.Login("api", "gizli"));
            router.Aktifler.Add(new Dictionary<string, string> { { ".id", "*1" }, { "user", "101" } });

            Mikrotik.Send("/ip/hotspot/active/print", true);
            List<string> cevap = Mikrotik.Read();

            // Read joins each reply sentence into one string: "!re", "=.id=*1" and "=user=101"
            // become "!re=.id=*1=user=101", and the closing sentence stays "!done".
            Assert.Equal(new[] { "!re=.id=*1=user=101", "!done" }, cevap);
            Mikrotik.Send("/bilinmeyen", true);
            // An unknown command gives a !trap sentence first.
            Assert.StartsWith("!trap=message=", Mikrotik.Read()[0]);
        }
    }
}
