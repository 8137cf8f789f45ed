using System;
using System.IO;
using CyteTor;
using CyteTor.Class;
using Xunit;

// The data layer keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyteTor.Tests
{
    /// <summary>
    /// Each test gets a fresh database created by the program's own script, and no router
    /// connection, queue or selected server left over from another test.
    /// </summary>
    public abstract class VeritabaniTesti : IDisposable
    {
        private readonly string dosya = Path.Combine(Path.GetTempPath(), "CyteTor" + Guid.NewGuid().ToString("N"), "TorrelioHotSpot.db");

        protected VeritabaniTesti()
        {
            Ayarlar.BaglantiString = "Data Source=" + dosya + ";Version=3;";
            Assert.Equal(1, Ayarlar.VeritabaniOlustur());
            Mikrotik.Close();
            Ayarlar.MikrotikHotspotUserListesi.Clear();
            Ayarlar.Silinecekler.Clear();
            Ayarlar.SeciliServerId = 0;
            Ayarlar.SistemCheckBoxDurum = 0;
            Ayarlar.ProPanelRadioDurum = 0;
        }

        public virtual void Dispose()
        {
            Mikrotik.Close();
            Directory.Delete(Path.GetDirectoryName(dosya), true);
        }

        /// <summary>Adds a server as the Servers page does and selects it as Anasayfa does.</summary>
        protected static int ServerSec(string ip, string kullanici, string sifre)
        {
            Assert.Equal(1, new Server().ServerEkle("Resepsiyon", ip, kullanici, sifre, 1));
            Ayarlar.SeciliServerId = Server.ServerListele("1")[0].Id;
            Server.ServerGetir(Ayarlar.SeciliServerId);
            Mikrotik.Close();
            return Ayarlar.SeciliServerId;
        }
    }
}
