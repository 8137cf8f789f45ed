/*
 * A WPF test window whose button handlers drive a device connection through the Mikrotik class and
 * shared static state in Ayarlar, with results printed to the console or shown in message boxes.
 * The connect handler opens Ayarlar.con only when it is missing or disconnected. The login handler
 * then closes the link if login fails. GetState and IsConnected both read that same shared client,
 * so they depend on a connection having been made first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using CyteTor.Class;

namespace CyteTor;

public partial class Test : Window
{
    public Test()
    {
        InitializeComponent();
    }
    public void MikrotikBaglan()
    {
       
        
    }

    private void SilinecekleriYazButton_Click(object sender, RoutedEventArgs e)
    {
      
        try
        {
            // Runs the expired-user check before Ayarlar.Silinecekler is read, and Distinct drops
            // repeated entries.
            HotSpotUser.GunuGecmisKullaniciKontrol();
            var silinecekler = Ayarlar.Silinecekler.Distinct().ToArray();

            try
            {
                foreach (var silinecek in silinecekler)
                {
                    // Each entry is expected to hold at least two comma-separated fields. An entry
                    // without a comma throws here, and the empty catch then ends the whole loop,
                    // so later entries are not printed.
                    var alanlar = silinecek.Split(',');

                    Console.WriteLine(alanlar[0] + " --- " + alanlar[1]);
                }
            }
            catch
            {

            }
            
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
        }
    }

    private void AktifKullanicilariYazButton_Click(object sender, RoutedEventArgs e)
    {
        // Keys are running positions, so three active users give keys 0, 1 and 2.
        Dictionary<int,object> aktifIdleri=new Dictionary<int, object>();
        int i = 0;
        foreach (var aktif in MikrotikIslemleri.MikrotikHotSpotActiveUserList())
        {
            aktifIdleri.Add(i++,aktif.Id);
         
        }

        foreach (var aktifId in aktifIdleri)
        {
            Console.WriteLine(aktifId.Value);
        }

        

    }

    private void MikrotikBaglanButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // An already connected client skips the connect attempt and shows no message.
            if (Ayarlar.con == null || !Ayarlar.con.Connected)
            {
                // A return value of 1 counts as connected, and any other value shows the error
                // message.
                if (CyteTor.Class.Mikrotik.MikrotikBaglan("192.168.0.1") == 1)
                {
                    MessageBox.Show("Bağlandı");
                }
                else
                {
                    MessageBox.Show("Bağlantı Hatası");
                }
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
        }
    }

    private void MikrotikGirisButton_Click(object sender, RoutedEventArgs e)
    {
        // A failed login closes the connection, so connect must run again before another login.
        if (!CyteTor.Class.Mikrotik.Login("admin", "PASSWORD_PLACEHOLDER"))
        {
            CyteTor.Class.Mikrotik.Close();

        }
    }
    

    /// <summary>
    /// Matches the operating system's TCP table against the local endpoint of Ayarlar.con, which
    /// must be non-null. No match gives Unknown, and more than one match makes SingleOrDefault
    /// throw.
    /// </summary>
    public static TcpState GetState()
    {
        var tcpConnInfoArray = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections();

        TcpConnectionInformation? tcpInfo = tcpConnInfoArray.SingleOrDefault(x => x.LocalEndPoint.Equals(Ayarlar.con.Client.LocalEndPoint));
        return tcpInfo?.State ?? TcpState.Unknown;
    }
    /// <summary>
    /// Any exception in these checks is reported as false.
    /// </summary>
    public bool IsConnected()
    {
        try
        {
            if (Ayarlar.con != null && Ayarlar.con.Client != null && Ayarlar.con.Client.Connected)
            {
                // Poll with a zero timeout returns immediately; a true result means data is
                // waiting or the peer closed the connection, a false one that it is open and idle.
                if (Ayarlar.con.Client.Poll(0, SelectMode.SelectRead))
                {
                    byte[] buff = new byte[1];
                    // Peek leaves the byte unread, and zero bytes means the peer closed the
                    // connection.
                    if (Ayarlar.con.Client.Receive(buff, SocketFlags.Peek) == 0)
                    {
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Data is waiting: sends a real query so the connection is only reported
                            // alive when the router still answers with a reply record.
                            Mikrotik.Send("/system/identity/getall",true);
                            // Splits the first reply line on '=', so "!re=name=x" yields "!re" and
                            // "name".
                            string[] value = Mikrotik.Read()[0].Split('=');
                            if (value[0] == "!re" && value[1] == "name")
                            {
                               

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        catch
                        {
                            return false;
                        }

                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }catch {
                return false;
            }
    }
}
