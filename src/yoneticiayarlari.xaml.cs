/*
 * Shows the list from Yonetici.YoneticiListele in a grid and lets the user add and delete entries
 * through two dialogs. Row check boxes collect ids into SelectedYonetici. The delete confirmation
 * sends these ids to YoneticiSil as one comma-separated string, and a result of 1 clears the
 * selection and reloads the grid. Adding requires all three fields, and NumberValidationTextBox
 * drops typed non-digit text wherever it is attached.
 */
using CyteTor.Class;
using MaterialDesignThemes.Wpf;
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
    /// YoneticiAyarlari.xaml etkileşim mantığı
    /// </summary>
    public partial class YoneticiAyarlari : Page
    {
        Ayarlar Ayarlar = new Ayarlar();
        Yonetici Yonetici = new Yonetici();
        /// <summary>
        /// The same id can be added twice if Checked fires twice for a row. Unchecked removes every
        /// copy, and the delete step applies Distinct.
        /// </summary>
        public List<int> SelectedYonetici = new List<int>();

        public YoneticiAyarlari()
        {
            InitializeComponent();
            ProgramUserList.ItemsSource = Yonetici.YoneticiListele();
        }

        private void YoneticiListRefreshButton_Click(object sender, RoutedEventArgs e)
        {
            ProgramUserList.ItemsSource = Yonetici.YoneticiListele();
        }

        private void YoneticiSilButton_Click(object sender, RoutedEventArgs e)
        {
            YoneticiSilDialog.IsOpen = true;
        }

        private void YoneticiCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var secim = (sender as CheckBox).DataContext;
                // The id is the text of the grid's fifth column (index 4), so reordering the
                // columns changes which value is taken. A missing cell or non-numeric text is
                // swallowed by the empty catch.
                var id = ((ProgramUserList.Columns[4].GetCellContent(secim)) as TextBlock).Text;
                SelectedYonetici.Add(Convert.ToInt32(id));
            }
            catch { }
        }
        private void YoneticiCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var secim = (sender as CheckBox).DataContext;
                var id = ((ProgramUserList.Columns[4].GetCellContent(secim)) as TextBlock).Text;
                SelectedYonetici.RemoveAll(x => x == Convert.ToInt32(id));
            }
            catch { }
        }

        private void DialogBoxYoneticiSilOnayButton_Click(object sender, RoutedEventArgs e)
        {
            var idler = SelectedYonetici.Distinct().ToArray();
            // Ids are joined as text: selections 3 and 7 give "3,7". Any result other than 1
            // leaves the dialog open and keeps the selection.
            int Sonuc = Yonetici.YoneticiSil(string.Join(",", idler));
            if (Sonuc == 1)
            {
                SelectedYonetici.Clear();
                ProgramUserList.ItemsSource = Yonetici.YoneticiListele();
                YoneticiSilDialog.IsOpen = false;
            }
        }

        private void YoneticiEkleButton_Click(object sender, RoutedEventArgs e)
        {
            YoneticiEkleDialog.IsOpen = true;
        }

        private void DialogBoxYoneticiEkleOnayButton_Click(object sender, RoutedEventArgs e)
        {
            string Kullaniciadi = YoneticiEkleKullaniciAdiText.Text;
            string Sifre = YoneticiEkleSifreText.Text;
            string OtelKodu = YoneticiEkleOtelKoduText.Text;

            // Each empty field gets a red border, and nothing is saved.
            if (Kullaniciadi == "" || Sifre == "" || OtelKodu == "")
            {
                if (Kullaniciadi == "")
                {
                    YoneticiEkleKullaniciAdiText.BorderBrush = Brushes.Red;
                }

                if (Sifre == "")
                {
                    YoneticiEkleSifreText.BorderBrush = Brushes.Red;
                }

                if (OtelKodu == "")
                {
                    YoneticiEkleOtelKoduText.BorderBrush = Brushes.Red;
                }
            }
            else
            {
                int Sonuc = Yonetici.YoneticiEkle(Kullaniciadi, Sifre, OtelKodu);

                // Only a result of 1 reloads the list and closes the dialog.
                if (Sonuc == 1)
                {
                    ProgramUserList.ItemsSource = Yonetici.YoneticiListele();
                    YoneticiEkleDialog.IsOpen = false;
                }
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            // The pattern matches any run of non-digit characters, so Handled drops typed text
            // such as "a" while "5" passes.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
