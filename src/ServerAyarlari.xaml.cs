/*
 * Page that lists servers in a grid and adds, edits and deletes them through Class.Server. After
 * each change that returns 1, it reloads the grid from ServerListele("1"). Row check boxes collect
 * Ids, read from the grid's sixth column, into SelectedServer, and the delete confirmation sends
 * them as one comma-joined string. The add and edit dialogs follow one pattern: empty fields get a
 * red border and nothing is sent. Otherwise the dialog closes only when the server call returns 1.
 * A double click loads one server into the edit dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyteTor
{
    /// <summary>
    /// Interaction logic for ServerAyarlari.xaml
    /// </summary>
    public partial class ServerAyarlari : Page
    {
        /// <summary>
        /// Creating this runs Ayarlar's instance initializers, including the
        /// Class.Version.RemoteVersion call.
        /// </summary>
        Ayarlar Ayarlar = new Ayarlar();
        Class.Server Server = new Class.Server();
        /// <summary>
        /// Ids of the checked rows. It can hold duplicates, which the uncheck handler and the
        /// delete step both tolerate.
        /// </summary>
        public List<int> SelectedServer = new List<int>();


        public ServerAyarlari()
        {
            InitializeComponent();
            ServerList.ItemsSource = Class.Server.ServerListele("1");
        }

        private void ServerListRefreshButton_Click(object sender, RoutedEventArgs e)
        {
            ServerList.ItemsSource = Class.Server.ServerListele("1");
        }

        private void ServeriSilButton_Click(object sender, RoutedEventArgs e)
        {
            ServerSilDialog.IsOpen = true;
        }

        private void ServerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads the Id from the sixth column of the row whose check box fired, selected
                // or not.
                object item = (sender as CheckBox).DataContext;
                string id = (ServerList.Columns[5].GetCellContent(item) as TextBlock).Text;
                // A missing cell or a non-numeric Id throws, the catch below swallows it, and
                // nothing is added.
                SelectedServer.Add(Convert.ToInt32(id));
            }
            catch { }
        }

        private void ServerCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                object item = (sender as CheckBox).DataContext;
                string id = (ServerList.Columns[5].GetCellContent(item) as TextBlock).Text;
                // Every copy goes, so an Id added twice is not left behind.
                SelectedServer.RemoveAll(x => x == Convert.ToInt32(id));
            } catch { }
        }

        private void DialogBoxServerSilOnayButton_Click(object sender, RoutedEventArgs e)
        {
            // Duplicates are dropped before joining. For example, SelectedServer [3, 5, 3] becomes
            // "3,5".
            int[] idler = SelectedServer.Distinct().ToArray();
            if (Server.ServerSil(String.Join(",", idler)) == 1)
            {
                // On any result other than 1, the selection is kept and the dialog stays open for
                // another try.
                SelectedServer.Clear();
                ServerList.ItemsSource = Class.Server.ServerListele("1");
                ServerSilDialog.IsOpen = false;
            }
        }

        private void ServerEkleButton_Click(object sender, RoutedEventArgs e)
        {
            ServerEkleDialog.IsOpen = true;
        }

        private void DialogBoxServerEkleOnayButton_Click(object sender, RoutedEventArgs e)
        {
            string serverKullaniciAdi = ServerEkleServerUserNameText.Text;
            string serverSifre = ServerEkleServerUserPassText.Text;
            string serverIp = ServerEkleServerIpText.Text;
            string serverAdi = ServerEkleServerAdiText.Text;
            // All four fields must be non-empty. Only exact emptiness is checked, so a field
            // holding spaces passes.
            if (serverKullaniciAdi == "" || serverSifre == "" || serverIp == "" || serverAdi == "")
            {
                if (serverKullaniciAdi == "")
                {
                    ServerEkleServerUserNameText.BorderBrush = Brushes.Red;
                }
                if (serverSifre == "")
                {
                    ServerEkleServerUserPassText.BorderBrush = Brushes.Red;
                }
                if (serverIp == "")
                {
                    ServerEkleServerIpText.BorderBrush = Brushes.Red;
                }
                if (serverAdi == "")
                {
                    ServerEkleServerAdiText.BorderBrush = Brushes.Red;
                }

            }
            else
            {
                // The trailing 1 is passed as is. The grid reloads and the dialog closes only on a
                // result of 1, otherwise the entered values stay in place.
                if (Server.ServerEkle(serverAdi, serverIp, serverKullaniciAdi, serverSifre, 1) == 1)
                {
                    ServerList.ItemsSource = Class.Server.ServerListele("1");
                    ServerEkleDialog.IsOpen = false;
                }
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void ServerList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            object item = ServerList.SelectedItem;
            // A double click with no row selected opens nothing.
            if (item == null)
            {
                return;
            }
            // With whole-row selection, the sixth selected cell lies in the Id column, the same
            // column the check box handlers read through Columns[5].
            int id = Convert.ToInt32((ServerList.SelectedCells[5].Column.GetCellContent(item) as TextBlock).Text);
            // By the assignments below, index 0 holds the Id, 1 the name, 2 the IP, 3 the user
            // name and 4 the password. A null result opens no dialog.
            string[] serverInfo = Class.Server.ServerGetir(id);
            if(serverInfo != null)
            {
                ServerDuzenleServerAdiText.Text = serverInfo[1];
                ServerDuzenleServerIpText.Text = serverInfo[2];
                ServerDuzenleServerUserNameText.Text = serverInfo[3];
                ServerDuzenleServerUserPassText.Text = serverInfo[4];
                // The Id is kept in the dialog so the confirm handler below can read it back for
                // the update.
                ServerDuzenleServerId.Text = serverInfo[0];
                ServerDuzenleDialog.IsOpen = true;
            }
        }

        /// <summary>
        /// Uses the same emptiness check as the add dialog. The Id is not checked because it was
        /// filled by the double click handler.
        /// </summary>
        private void DialogBoxServerDuzenleOnayButton_Click(object sender, RoutedEventArgs e)
        {
            string serverKullaniciAdi = ServerDuzenleServerUserNameText.Text;
            string serverSifre = ServerDuzenleServerUserPassText.Text;
            string serverIp = ServerDuzenleServerIpText.Text;
            string serverAdi = ServerDuzenleServerAdiText.Text;
            string serverId = ServerDuzenleServerId.Text;

            if (serverKullaniciAdi == "" || serverSifre == "" || serverIp == "" || serverAdi == "")
            {
                if (serverKullaniciAdi == "")
                {
                    ServerDuzenleServerUserNameText.BorderBrush = Brushes.Red;
                }
                if (serverSifre == "")
                {
                    ServerDuzenleServerUserPassText.BorderBrush = Brushes.Red;
                }
                if (serverIp == "")
                {
                    ServerDuzenleServerIpText.BorderBrush = Brushes.Red;
                }
                if (serverAdi == "")
                {
                    ServerDuzenleServerAdiText.BorderBrush = Brushes.Red;
                }
            }
            else
            {
                // Convert.ToInt32 turns the Id text back into the number that ServerGetir loaded.
                if (Server.ServerGuncelle(Convert.ToInt32(serverId), serverAdi, serverIp,  serverKullaniciAdi, serverSifre, 1) == 1)
                {
                    ServerList.ItemsSource = Class.Server.ServerListele("1");
                    ServerDuzenleDialog.IsOpen = false;
                }
            }
        }
    }
}
