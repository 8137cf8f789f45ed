/*
 * Lists the hotspot users of the chosen server and lets the operator add, edit, delete and import
 * them. Picking a server in the combo box stores its id in the shared Ayarlar.SeciliServerId and
 * loads that server through Server.ServerGetir. It then checks the router with
 * MikrotikIslemleri.MikrotikKontrol, and only a result of 1 enables the user buttons and fills the
 * grid. Every change goes through the static HotSpotUser methods and is followed by
 * DataGridKisiListesi, which reloads the grid on a BackgroundWorker and hands each UI change back
 * to the dispatcher. Ticked rows collect their Id values in SelectedUser until the delete dialog
 * is confirmed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CyteTor.Class;

namespace CyteTor
{
    /// <summary>
    /// Interaction logic for Anasayfa.xaml
    /// </summary>
    public partial class Anasayfa : Page
    {
        /// <summary>
        /// Ids of ticked rows, stored as normalized integer text. Ticking adds an entry without
        /// checking for copies, and unticking removes every copy. The list is emptied on each grid
        /// reload and after a deletion.
        /// </summary>
        public List<string> SelectedUser = new List<string>();
        /// <summary>
        /// The TORRELIO import button is disabled here and again on every server change while
        /// Ayarlar.SistemCheckBoxDurum is 0.
        /// </summary>
        public Anasayfa()
        {

            InitializeComponent();
            // Filling the combo box sets SelectedValue, which can fire
            // ServerSecComboBox_SelectionChanged and attempt a router connection while the page is
            // still being built. The check below runs after that and disables the import button
            // again.
            ServerSecComboBoxGetir();
            if (Ayarlar.SistemCheckBoxDurum == 0)
            {
                HotspotUserEkleHmsdenAlButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the server list with a placeholder item whose value is 0, then restores the
        /// stored server id so the page reopens on the same server. When no server is stored, the
        /// placeholder is selected and the handler takes its "0" branch.
        /// </summary>
        private void ServerSecComboBoxGetir()
        {
            ServerSecComboBox.Items.Clear();
            ComboboxItem item = new ComboboxItem();
            item.Text = "Server Seçiniz";
            item.Value = 0;
            ServerSecComboBox.Items.Add(item);
            foreach (ServerListesiClass server in CyteTor.Class.Server.ServerListele("1"))
            {
                ComboboxItem item2 = new ComboboxItem();
                item2.Text = server.ServerAdi;
                item2.Value = server.Id;
                ServerSecComboBox.Items.Add(item2);

            }
            if (Ayarlar.SeciliServerId != 0)
            {
                ServerSecComboBox.SelectedValuePath = "Value";
                ServerSecComboBox.SelectedValue = Ayarlar.SeciliServerId;
            }
            else
            {
                ServerSecComboBox.SelectedValuePath = "Value";
                ServerSecComboBox.SelectedValue = 0;
            }
        }
        private void ServerSecComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fits the list to the main window, for example a height of 800 gives a scroll viewer
            // of 625. The resize is skipped until a positive height has been recorded.
            if (Ayarlar.AnaPencereHeight > 0)
            {
                HotspotUserListScrollViewer.Height = Ayarlar.AnaPencereHeight - 175;
            }
            // The shared id is updated first, so ServerGetir, the connection check and every later
            // list call use the new server.
            Ayarlar.SeciliServerId = Convert.ToInt32((ServerSecComboBox.SelectedItem as ComboboxItem).Value);
            Server.ServerGetir(Ayarlar.SeciliServerId);
            // The current router connection is closed before MikrotikKontrol checks the newly
            // chosen server.
            Mikrotik.Close();
            if ((ServerSecComboBox.SelectedItem as ComboboxItem).Value.ToString() != "0")
            {
                // A result of 1 means connected, 2 means wrong hotspot credentials, and any other
                // value means the device could not be reached. On failure the error dialog opens
                // and the buttons keep their previous state.
                int mikrotikbaglanti = MikrotikIslemleri.MikrotikKontrol();
                if (mikrotikbaglanti == 1)
                {
                    try
                    {
                        HotspotUserList.Items.Refresh();
                        HotspotUserList.CanUserAddRows = false;
                        DataGridKisiListesi();
                        HotSpotKullaniciEkleButton.IsEnabled = true;
                        // The import button follows the system checkbox setting and is enabled
                        // only when that setting is not 0.
                        if (Ayarlar.SistemCheckBoxDurum == 0)
                        {
                            HotspotUserEkleHmsdenAlButton.IsEnabled = false;
                        }
                        else
                        {
                            HotspotUserEkleHmsdenAlButton.IsEnabled = true;
                        }
                        AnasayfaUserListRefreshButton.IsEnabled = true;
                        AnasayfaUserListRemoveButton.IsEnabled = true;
                        HotSpotKullaniciMikrotiktenAlButton.IsEnabled = true;
                    }
                    catch
                    {

                    }

                    try
                    {
                        // Removes the placeholder after the first successful connection, so it
                        // cannot be picked again. The match works only if ComboboxItem's ToString
                        // returns its Text.
                        if (ServerSecComboBox.Items.GetItemAt(0).ToString() == "Server Seçiniz")
                        {
                            ServerSecComboBox.Items.RemoveAt(0);
                        }
                    }
                    catch
                    {
                        HotspotUserList.Items.Refresh();
                        HotspotUserList.CanUserAddRows = false;
                    }
                }
                else
                {
                    if (mikrotikbaglanti == 2)
                    {
                        HataUyariText.Text = "Hotspot Kullanıcıadı Ve Şifreniz Hatalı!!!";
                    }
                    else
                    {
                        HataUyariText.Text = "Hotspot Cihazınızla Bağlantı Kurulamadı!!!";
                    }
                    HataDialogBox.IsOpen = true;
                return;
                }
            }
            else
            {
                HotspotUserList.Items.Refresh();
                HotspotUserList.CanUserAddRows = false;
            }
        }



        public void AnasayfaUserListRefreshButton_Click(object sender, RoutedEventArgs e)
        {
            HotspotUserList.Items.Refresh();
            DataGridKisiListesi();
        }

        private void HotSpotUserHepsiniSecCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void HotSpotUserHepsiniSecCheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void AnasayfaUserListRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            KullaniciSilDialog.IsOpen = true;
        }

        private void UserCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (sender as CheckBox).DataContext;
                // Column 6 is the Id column, the seventh column counting the checkbox column. It
                // is read from the row whose box was clicked, selected or not.
                TextBlock cell = HotspotUserList.Columns[6].GetCellContent(item) as TextBlock;
                string value = cell.Text;
                // Round-tripping through Convert.ToInt32 normalizes the id, so "007" is stored as
                // "7". If the cell is not realized or its text is not numeric, the exception is
                // swallowed and nothing is added.
                SelectedUser.Add(Convert.ToInt32(value).ToString());
            }
            catch
            {

            }
        }

        private void UserCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (sender as CheckBox).DataContext;
                TextBlock cell = HotspotUserList.Columns[6].GetCellContent(item) as TextBlock;
                string value = cell.Text;
                // Removes every copy of the normalized id, which undoes repeated ticks of the same
                // row.
                SelectedUser.RemoveAll(x => x == Convert.ToInt32(value).ToString());

            }
            catch
            {

            }

        }

        /// <summary>
        /// Deletion runs only after a successful router check. Each selected id is looked up, and
        /// "column0,column2" is queued in Ayarlar.Silinecekler before HotspotUserSil is called for
        /// each entry; then the queue is emptied.
        /// </summary>
        private void DialogBoxKullaniciSilOnayButton_Click(object sender, RoutedEventArgs e)
        {
            MikrotikIslemleri.MikrotikHotSpotUserList();
            int mikrotikbaglanti = MikrotikIslemleri.MikrotikKontrol();
            if (mikrotikbaglanti == 1)
            {
                // Distinct makes a row that was ticked more than once queue only one deletion.
                foreach (string item in SelectedUser.Distinct().ToArray())
                {
                    var Veri = HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE Id = '" + item + "' LIMIT 1 ");
                    // The lookup row holds the id at index 0 and the username at index 2, as the
                    // edit dialog also reads them. A queued entry therefore looks like "7,guest1".
                    Ayarlar.Silinecekler.Add(Veri[0] + "," + Veri[2]);
                   
                }
                // If one HotspotUserSil call throws, the remaining entries are skipped, but the
                // queue is still cleared below.
                try { 
                foreach (var item in Ayarlar.Silinecekler)
                {
                    HotSpotUser.HotspotUserSil(item);
                }
                }
                catch
                {

                }
                // Ayarlar.Silinecekler is shared static state. Clearing it keeps these entries
                // from running again on the next confirmation.
                Ayarlar.Silinecekler.Clear();
                SelectedUser.Clear();
                DataGridKisiListesi();
                KullaniciSilDialog.IsOpen = false;
            }
            else
            {
                KullaniciSilDialog.IsOpen = false;
                if (mikrotikbaglanti == 2)
                {
                    HataUyariText.Text = "Hotspot Kullanıcıadı Ve Şifreniz Hatalı!!!";
                }
                else
                {
                    HataUyariText.Text = "Hotspot Cihazınızla Bağlantı Kurulamadı!!!";
                }
                HataDialogBox.IsOpen = true;
            }
        }

        private void HotSpotKullaniciEkleButton_Click(object sender, RoutedEventArgs e)
        {
            HotSpotKullaniciEkleDialog.IsOpen = true;
        }

        private void DialogBoxKullaniciEkleOnayButton_Click(object sender, RoutedEventArgs e)
        {
            int durum;
            string kullaniciadi = HotSpotKullaniciEkleKullaniciAdiText.Text;
            string sifre = HotSpotKullaniciEkleSifreText.Text;
            string tel = HotSpotKullaniciEkleTelNoText.Text;
            string tarih = HotSpotKullaniciEkleTarih.Text;
            string saat = HotSpotKullaniciEkleSaat.Text;
            // Status is 1 only when the combo text is exactly "Aktif"; any other text gives 0.
            if (HotSpotKullaniciEkleDurum.Text == "Aktif")
            {
                durum = 1;
            }
            else
            {
                durum = 0;
            }

            // An empty date defaults to one year from today, and an empty time defaults to the
            // current time.
            if (tarih == "" || tarih == null)
            {
                tarih = DateTime.Now.AddYears(1).ToShortDateString();
            }
            if(saat == "" || saat == null)
            {
                saat = DateTime.Now.ToShortTimeString();
            }
            // An empty username outlines the field in red and returns without saving or closing
            // the dialog.
            if (kullaniciadi == "")
            {
                if (kullaniciadi == "")
                {
                    HotSpotKullaniciEkleKullaniciAdiText.BorderBrush = Brushes.Red;
                }
                return;

            }
            // The date and time texts are joined with a space and parsed with the current culture.
            // Text that does not parse throws here, before anything is sent.
            DateTime tarihSaat = Convert.ToDateTime(tarih + " " + saat);
            MikrotikIslemleri.MikrotikHotSpotUserList();
            // The stored format forces seconds to zero, so a time of 14:35:52 is saved as
            // 14:35:00.
            HotSpotUser.HotspotUserEkle(Ayarlar.SeciliServerId, kullaniciadi, sifre, string.Format("{0:yyyy-MM-dd HH:mm:00}", tarihSaat), tel, durum, "default",0);
            DataGridKisiListesi();
            HotSpotKullaniciEkleDialog.IsOpen = false;
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any typed text that contains a non-digit is marked handled and never reaches the
            // box. For example, "5" passes and "a" is blocked.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void HotspotUserEkleHmsdenAlButton_Click(object sender, RoutedEventArgs e)
        {
            MikrotikIslemleri.MikrotikHotSpotUserList();
            // Imports users for the selected server through HotSpotUser.HmsdenAl, then reloads the
            // grid.
            HotSpotUser.HmsdenAl(Ayarlar.SeciliServerId);
            DataGridKisiListesi();
        }

        public void DataGridKisiListesi()
        {
            BackgroundWorker worker = new BackgroundWorker();
            // DoWork runs off the UI thread, so every grid and overlay change is posted to the
            // dispatcher. Posts at the same priority run in order, so the clear always runs before
            // the row adds.
            worker.DoWork += delegate (object s, DoWorkEventArgs args)
            {

                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
                {
                    // Sizes the loading overlay to the grid and shifts it down 100 pixels, so it
                    // covers the list while rows arrive.
                    PreloadArkaplan.Height = HotspotUserList.ActualHeight;
                    PreloadArkaplan.Width = HotspotUserList.ActualWidth;
                    PreloadArkaplan.Margin = new Thickness(0, 100, 0, 0);
                    PreloadArkaplan.Visibility = Visibility.Visible;
                    PreloadResmi.Visibility = Visibility.Visible;
                    PrelodWaitYazi.Visibility = Visibility.Visible;

                    HotspotUserList.Items.Clear();
                    // The rows come back with their boxes unticked, so no earlier tick stays
                    // queued for deletion.
                    SelectedUser.Clear();
                    HotspotUserList.Items.Refresh();
                }));
                // HotSpotUserListele runs on the worker thread. Each row is posted separately, so
                // rows appear while the query results are still being walked.
                foreach (var Veri in HotSpotUser.HotSpotUserListele(Ayarlar.SeciliServerId,"0,1"))
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
                    {
                        HotspotUserList.Items.Add(Veri);
                    }));
                }
                

            };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                // Posted at the same Background priority after all row adds, so the overlay is
                // hidden only once the queued rows have been added.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
                {
                    PreloadResmi.Visibility = Visibility.Hidden;
                    PrelodWaitYazi.Visibility = Visibility.Hidden;
                    PreloadArkaplan.Visibility = Visibility.Hidden;
                   
                }));
            };
            worker.RunWorkerAsync();
        }

        private void HotspotUserList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(HotspotUserList.Items.Count > 0 && HotspotUserList.SelectedItem != null)
            {
                var item = HotspotUserList.SelectedItem;
                // Reads the Id through the column of the seventh selected cell, the same Id column
                // the checkbox handlers use.
                TextBlock cell = HotspotUserList.SelectedCells[6].Column.GetCellContent(item) as TextBlock;
                string value = cell.Text;
                var data = CyteTor.Class.HotSpotUser.HotSpotUserGetir("SELECT * FROM HotSpotUser WHERE Id='" + Convert.ToInt32(value).ToString() + "' LIMIT 1");
                if (data != null)
                {
                    HotSpotKullaniciDuzenleKullaniciAdiText.Text = data[2];
                    HotSpotKullaniciDuzenleSifreText.Text = data[3];
                    HotSpotKullaniciDuzenleTelNoText.Text = data[5];
                    HotSpotKullaniciDuzenleKullaniciIdText.Text = data[0];
                    // The stored expiry is split on its single space, giving the date in tarih[0]
                    // and the time in tarih[1].
                    String[] tarih = data[4].Split(' ');
                    HotSpotKullaniciDuzenleTarih.Text = tarih[0];
                    HotSpotKullaniciDuzenleSaat.Text = tarih[1];
                    // Status 1 selects the first combo entry and any other value selects the
                    // second, matching the "Aktif" test used when saving.
                    if (Convert.ToInt32(data[7]) == 1)
                    {
                        HotSpotKullaniciDuzenleDurum.SelectedIndex = 0;
                    }
                    else
                    {
                        HotSpotKullaniciDuzenleDurum.SelectedIndex = 1;

                    }


                }
                // The dialog opens even when the lookup returns null, and it then shows whatever
                // values the fields last held.
                HotSpotKullaniciDuzenleDialog.IsOpen = true;
            }
        }

        /// <summary>
        /// Mirrors the add dialog, with one difference: the stored format keeps seconds.
        /// </summary>
        private void DialogBoxKullaniciDuzenleOnayButton_Click(object sender, RoutedEventArgs e)
        {
            int durum;
            string kullaniciadi = HotSpotKullaniciDuzenleKullaniciAdiText.Text;
            string sifre = HotSpotKullaniciDuzenleSifreText.Text;
            string tel = HotSpotKullaniciDuzenleTelNoText.Text;
            string tarih = HotSpotKullaniciDuzenleTarih.Text;
            string saat = HotSpotKullaniciDuzenleSaat.Text;
            string durumtext = HotSpotKullaniciDuzenleDurum.Text;
            string userid = HotSpotKullaniciDuzenleKullaniciIdText.Text;
            if (durumtext == "Aktif")
            {
                durum = 1;
            }
            else
            {
                durum = 0;
            }

            if (tarih == "" || tarih == null)
            {
                tarih = DateTime.Now.AddYears(1).ToShortDateString();
            }
            if (saat == "" || saat == null)
            {
                saat = DateTime.Now.ToShortTimeString();
            }
            if (kullaniciadi == "")
            {
                if (kullaniciadi == "")
                {
                    HotSpotKullaniciDuzenleKullaniciAdiText.BorderBrush = Brushes.Red;
                }
                return;

            }
            DateTime tarihSaat = Convert.ToDateTime(tarih + " " + saat);
            MikrotikIslemleri.MikrotikHotSpotUserList();
            // The id comes from the hidden field filled on double-click, and the expiry is saved
            // with its seconds.
            HotSpotUser.HotspotUserGuncelle(Convert.ToInt32(userid), kullaniciadi, sifre, string.Format("{0:yyyy-MM-dd HH:mm:ss}", tarihSaat), tel, durum, "default");
            DataGridKisiListesi();
            HotSpotKullaniciDuzenleDialog.IsOpen = false;
        }

        private void HotSpotKullaniciMikrotiktenAlButton_Click(object sender, RoutedEventArgs e)
        {
            // Calls HotSpotUser.MikrotiktenAl for the selected server, then reloads the grid.
            CyteTor.Class.HotSpotUser.MikrotiktenAl(Ayarlar.SeciliServerId);
            DataGridKisiListesi();
        }

        private void HataUyariKapatButton_Click(object sender, RoutedEventArgs e)
        {
            HataDialogBox.IsOpen = false;
        }

        private void HotspotUserListScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls a third of the wheel delta. One notch of 120 moves 40 pixels, and a negative
            // delta moves the view down.
            HotspotUserListScrollViewer.ScrollToVerticalOffset(HotspotUserListScrollViewer.VerticalOffset - (e.Delta / 3));
        }
    }
}
