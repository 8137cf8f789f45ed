/*
 * Tests adding, editing, deleting, importing and expiry cleanup of hotspot users against a
 * RouterOS stub on 127.0.0.3. Each test checks both the local list and the stub's in-memory users.
 * The constructor requires MikrotikKontrol to give 1 (connected and logged in), and the tests then
 * use that connection. The router's user list is refreshed before each add, edit or delete, as the
 * application's dialogs do.
 */
using System.Collections.Generic;
using System.Linq;
using CyteTor.Class;
using MikrotikRouter;
using Xunit;

namespace CyteTor.Tests
{
    public class HotSpotUserTestleri : VeritabaniTesti
    {
        private readonly RouterSunucusu router = new RouterSunucusu("127.0.0.3", "api", "gizli");
        private readonly int serverId;

        public HotSpotUserTestleri()
        {
            serverId = ServerSec("127.0.0.3", "api", "gizli");
            Assert.Equal(1, MikrotikIslemleri.MikrotikKontrol());
        }

        public override void Dispose()
        {
            base.Dispose();
            router.Dispose();
        }

        private Dictionary<string, string> RouterKullanicisi(string ad)
        {
            return router.Kullanicilar.Single(k => k["name"] == ad);
        }

        /// <summary>Adds a user the way Anasayfa's add dialog does.</summary>
        private void Ekle(string ad, string sifre, string sonKullanim, int durum = 1)
        {
            MikrotikIslemleri.MikrotikHotSpotUserList();
            // The phone number given here is expected to land in the router user's comment
            // attribute.
            Assert.Equal(1, HotSpotUser.HotspotUserEkle(serverId, ad, sifre, sonKullanim, "5321234567", durum, "default", 0));
        }

        [Fact]
        public void Ekle_ListeyeVeRouteraYazar_TelefonYorum_PasifKapali()
        {
            // The 200-character password makes the API word "=password=" plus 200 characters, 210
            // bytes long. That length needs the two-byte prefix 0x80 0xD2, so the test exercises
            // both sides' multi-byte length coding.
            string uzunSifre = new string('x', 200);
            Ekle("101", uzunSifre, "2099-01-01 12:00:00", 0);

            MikrotikHotSpotUserListClass satir = HotSpotUser.HotSpotUserListele(serverId, "0,1").Single();
            Assert.Equal(new[] { "101", uzunSifre, "2099-01-01 12:00:00", "5321234567" }, new[] { satir.KullaniciAdi, satir.Sifre, satir.SonKullanimZamani, satir.TelefonNumarasi });
            Assert.Equal(0, satir.Durum);
            // Status 0 is expected to appear on the router as disabled=true. The id *1 is the
            // stub's first counter value.
            Assert.Equal(new[] { "*1", "101", uzunSifre, "default", "true", "5321234567" },
                new[] { ".id", "name", "password", "profile", "disabled", "comment" }.Select(a => RouterKullanicisi("101")[a]));
            // Reading the user back from the router proves the long word survived the round trip
            // intact.
            Assert.Equal(uzunSifre, MikrotikIslemleri.MikrotikHotSpotUserList().Single().Sifre);
        }

        [Fact]
        public void Ekle_RouterdaOlanAd_IkinciKullaniciEklemezDegistirir()
        {
            // The stub's add refuses a second user with the same name with a trap. The assertions
            // below that *9 keeps its id and gets the new password therefore show that the
            // existing user was changed in place.
            router.Kullanicilar.Add(new Dictionary<string, string> { { ".id", "*9" }, { "name", "101" }, { "password", "eski" } });

            Ekle("101", "yeni", "2099-01-01 12:00:00");

            Assert.Equal("*9", RouterKullanicisi("101")[".id"]);
            Assert.Equal("yeni", RouterKullanicisi("101")["password"]);
            Assert.Equal("false", RouterKullanicisi("101")["disabled"]);
        }

        [Fact]
        public void Ekle_RouterReddederse_SatirEklenmez()
        {
            // After the connection is closed the add is expected to fail with 0 and to leave no
            // local row behind.
            Mikrotik.Close();

            Assert.Equal(0, HotSpotUser.HotspotUserEkle(serverId, "101", "s", "2099-01-01 12:00:00", "", 1, "default", 0));

            Assert.Empty(HotSpotUser.HotSpotUserListele(serverId, "0,1"));
        }

        [Fact]
        public void Duzenle_RouterKullanicisiniVeSatiriDegistirir()
        {
            Ekle("101", "s1", "2099-01-01 12:00:00");
            string id = HotSpotUser.HotSpotUserListele(serverId, "0,1").Single().Id;
            string[] satir = HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE Id='" + id + "' LIMIT 1");
            // Row columns in order: id, server id, name, password, expiry, phone, profile, status
            // and a final flag that HotspotUserEkle's last argument fills.
            Assert.Equal(new[] { id, serverId.ToString(), "101", "s1", "2099-01-01 12:00:00", "5321234567", "default", "1", "0" }, satir);

            MikrotikIslemleri.MikrotikHotSpotUserList();
            Assert.Equal(1, HotSpotUser.HotspotUserGuncelle(int.Parse(id), "102", "s2", "2099-02-02 10:00:00", "", 0, "default"));

            Assert.Equal(new[] { id, serverId.ToString(), "102", "s2", "2099-02-02 10:00:00", "", "default", "0", "0" },
                HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE Id='" + id + "' LIMIT 1"));
            Dictionary<string, string> routerda = router.Kullanicilar.Single();
            Assert.Equal(new[] { "*1", "102", "s2", "true" }, new[] { ".id", "name", "password", "disabled" }.Select(a => routerda[a]));
        }

        [Fact]
        public void Sil_RouterdanVeListedenKaldirir_DigeriKalir()
        {
            Ekle("101", "s1", "2099-01-01 12:00:00");
            Ekle("102", "s2", "2099-01-01 12:00:00");
            string id = HotSpotUser.HotSpotUserListele(serverId, "0,1").Single(k => k.KullaniciAdi == "101").Id;
            string[] satir = HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE Id = '" + id + "' LIMIT 1 ");

            MikrotikIslemleri.MikrotikHotSpotUserList();
            // The delete takes the row id and user name joined by a comma (columns 0 and 2).
            Assert.Equal(1, HotSpotUser.HotspotUserSil(satir[0] + "," + satir[2]));

            Assert.Equal(new[] { "102" }, router.Kullanicilar.Select(k => k["name"]));
            Assert.Equal(new[] { "102" }, HotSpotUser.HotSpotUserListele(serverId, "0,1").Select(k => k.KullaniciAdi));
            // The deleted user stays in the database and is listed under "2" instead of "0,1".
            Assert.Equal("101", HotSpotUser.HotSpotUserListele(serverId, "2").Single().KullaniciAdi);
        }

        [Fact]
        public void MikrotiktenAl_YalnizRouterdakileriBirKezEkler()
        {
            Ekle("101", "s1", "2099-01-01 12:00:00");
            router.Kullanicilar.Add(new Dictionary<string, string> { { ".id", "*9" }, { "name", "204" }, { "password", "p" }, { "profile", "default" }, { "comment", "5550000" }, { "disabled", "true" } });

            Assert.Equal(1, HotSpotUser.MikrotiktenAl(serverId));
            // The second call must not duplicate 204, because it already exists locally after the
            // first.
            Assert.Equal(1, HotSpotUser.MikrotiktenAl(serverId));

            List<MikrotikHotSpotUserListClass> liste = HotSpotUser.HotSpotUserListele(serverId, "0,1");
            Assert.Equal(new[] { "101", "204" }, liste.Select(k => k.KullaniciAdi));
            MikrotikHotSpotUserListClass alinan = liste[1];
            Assert.Equal(new[] { "p", "5550000" }, new[] { alinan.Sifre, alinan.TelefonNumarasi });
            // The imported user has disabled=true on the router, which is expected to become
            // status 0, and its comment becomes the phone number.
            Assert.Equal(0, alinan.Durum);
            Assert.Equal(2, router.Kullanicilar.Count);
        }

        [Fact]
        public void SuresiGecenler_SeciliServerdaSilinir_GecerliKalir_BaslangictaHicbirSeyYapilmaz()
        {
            Ekle("eski", "s1", "2020-01-01 12:00:00");
            Ekle("yeni", "s2", "2099-01-01 12:00:00");
            int seciliServer = Ayarlar.SeciliServerId;
            // The connection is closed before the cleanup. Unlike the add after Close in
            // Ekle_RouterReddederse, the cleanup is still expected to reach the router.
            Mikrotik.Close();

            // With no server selected the cleanup must do nothing at all, so the router still has
            // both users.
            Ayarlar.SeciliServerId = 0;
            HotSpotUser.ZamaniGecmisHotSpotKullanicisiSil();
            Assert.Equal(2, router.Kullanicilar.Count);

            Ayarlar.SeciliServerId = seciliServer;
            HotSpotUser.ZamaniGecmisHotSpotKullanicisiSil();

            Assert.Equal(new[] { "yeni" }, router.Kullanicilar.Select(k => k["name"]));
            Assert.Equal(new[] { "yeni" }, HotSpotUser.HotSpotUserListele(serverId, "0,1").Select(k => k.KullaniciAdi));
            // Only the expired user goes, from the router and from the list, and no pending
            // deletions are left afterwards.
            Assert.Empty(Ayarlar.Silinecekler);
        }
    }
}
