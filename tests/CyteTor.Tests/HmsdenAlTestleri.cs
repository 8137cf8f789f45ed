using System.Collections.Generic;
using System.Linq;
using CyteTor.Class;
using MikrotikRouter;
using TorrelioServer;
using Xunit;

namespace CyteTor.Tests
{
    public class HmsdenAlTestleri : VeritabaniTesti
    {
        private readonly RouterSunucusu router = new RouterSunucusu("127.0.0.4", "api", "gizli");
        /// <summary>
        /// Hotel 1001 has two guests, and the 2002 guest must never appear. The checkouts come in
        /// two shapes: "2026-12-20T12:00:00" is expected to be stored as "2026-12-20 12:00:00", and
        /// the space form is kept as it is.
        /// </summary>
        private readonly TorrelioSunucusu torrelio = new TorrelioSunucusu("127.0.0.4", 8090, @"{ ""1001"": [
            { ""roomName"": ""101"", ""mikrotikSifreleme"": ""k7m2p9"", ""firstName"": ""Ayşe"", ""checkout"": ""2026-12-20T12:00:00"" },
            { ""roomName"": ""204"", ""mikrotikSifreleme"": ""r4t8w1"", ""firstName"": ""Mehmet"", ""checkout"": ""2026-12-16 11:00:00"" } ],
            ""2002"": [ { ""roomName"": ""900"", ""mikrotikSifreleme"": ""x"", ""checkout"": ""2026-12-16 11:00:00"" } ] }");
        private readonly int serverId;

        public HmsdenAlTestleri()
        {
            // Settings 4 and 5 point at the stub's /pro and /panel paths. The last test breaks
            // only setting 4 and gets 0, so with ProPanelRadioDurum 1 the setting-4 address is the
            // one fetched.
            new Ayarlar().AyarGuncelle(4, "http://127.0.0.4:8090/pro");
            new Ayarlar().AyarGuncelle(5, "http://127.0.0.4:8090/panel");
            // Logging in as admin sets Ayarlar.OtelKodu (1001, per TemelTestler), which picks the
            // "1001" guest array.
            Assert.Equal(1, new User().UserLogin("admin", "admin"));
            serverId = ServerSec("127.0.0.4", "api", "gizli");
            Ayarlar.SistemCheckBoxDurum = 1;
            Ayarlar.ProPanelRadioDurum = 1;
        }

        public override void Dispose()
        {
            base.Dispose();
            router.Dispose();
            torrelio.Dispose();
        }

        /// <summary>
        /// Maps each listed user name to its password and expiry, so a whole import can be compared
        /// in one assertion.
        /// </summary>
        private Dictionary<string, string[]> Kullanicilar()
        {
            return HotSpotUser.HotSpotUserListele(serverId, "0,1").ToDictionary(k => k.KullaniciAdi, k => new[] { k.Sifre, k.SonKullanimZamani });
        }

        [Fact]
        public void OteldekiMisafirler_ListeyeVeRoutera_SifreVeCikisIleEklenir()
        {
            Assert.Equal(1, HotSpotUser.HmsdenAl(serverId));

            Assert.Equal(new Dictionary<string, string[]> { { "101", new[] { "k7m2p9", "2026-12-20 12:00:00" } }, { "204", new[] { "r4t8w1", "2026-12-16 11:00:00" } } }, Kullanicilar());
            Assert.Equal(new[] { "101:k7m2p9:false", "204:r4t8w1:false" }, router.Kullanicilar.Select(k => k["name"] + ":" + k["password"] + ":" + k["disabled"]));
            // Index 8 is the last column of the stored row. Users added through HotspotUserEkle
            // with 0 as the last argument hold 0 there, so the test expects imported guests to be
            // marked 1.
            Assert.Equal("1", HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE KullaniciAdi='101' LIMIT 1")[8]);
        }

        [Fact]
        public void IkinciAktarim_TekrarEklemez_DegisenSifreyiIzler()
        {
            // With the other radio choice the stub answers the same way. This test therefore
            // checks repeat behaviour, not which address is used.
            Ayarlar.ProPanelRadioDurum = 2;
            HotSpotUser.HmsdenAl(serverId);
            torrelio.Misafirler["1001"][0]["mikrotikSifreleme"] = "yeni55";
            torrelio.Misafirler["1001"][0]["checkout"] = "2026-12-22T10:00:00";

            Assert.Equal(1, HotSpotUser.HmsdenAl(serverId));

            Assert.Equal(new[] { "yeni55", "2026-12-22 10:00:00" }, Kullanicilar()["101"]);
            Assert.Equal(2, Kullanicilar().Count);
            Assert.Equal(new[] { "101:yeni55", "204:r4t8w1" }, router.Kullanicilar.Select(k => k["name"] + ":" + k["password"]));
            // Two imports give two requests, so each HmsdenAl fetches the guest list exactly once.
            Assert.Equal(2, torrelio.IstekSayisi);
        }

        [Fact]
        public void SistemKapaliVeyaPanelSecilmemis_HicbirSeySorulmaz()
        {
            Ayarlar.SistemCheckBoxDurum = 0;
            Assert.Equal(0, HotSpotUser.HmsdenAl(serverId));
            Ayarlar.SistemCheckBoxDurum = 1;
            Ayarlar.ProPanelRadioDurum = 0;
            Assert.Equal(0, HotSpotUser.HmsdenAl(serverId));

            // Neither switched-off case may even reach the hotel system.
            Assert.Equal(0, torrelio.IstekSayisi);
            Assert.Empty(Kullanicilar());
            Assert.Empty(router.Kullanicilar);
        }

        [Fact]
        public void TorrelioVeyaRouterYoksa_AktarimSessizceBiter()
        {
            // Nothing listens on 8091, so the connection fails.
            new Ayarlar().AyarGuncelle(4, "http://127.0.0.4:8091/pro");
            Assert.Equal(0, HotSpotUser.HmsdenAl(serverId));
            // The stub answers /yok with 404 and an empty body.
            new Ayarlar().AyarGuncelle(4, "http://127.0.0.4:8090/yok");
            Assert.Equal(0, HotSpotUser.HmsdenAl(serverId));

            new Ayarlar().AyarGuncelle(4, "http://127.0.0.4:8090/pro");
            router.Dispose();
            // The guest list is still fetched here, but with the router gone the import gives 0
            // and, as the next assertion shows, stores no local rows either.
            Assert.Equal(0, HotSpotUser.HmsdenAl(serverId));

            Assert.Empty(Kullanicilar());
        }
    }
}
