/*
 * Settings page that edits the time value, an on/off system switch and a two-way panel choice. It
 * keeps these in Ayarlar's static fields and saves them as settings 1, 2 and 3. The check box and
 * radio handlers only change SistemCheckBoxDurum and ProPanelRadioDurum, and AyarCheckBoxKontrol
 * copies those values back onto the controls. Confirming parses and saves the time. When the
 * switch and panel state are valid, it saves both and restarts the program by launching its own
 * executable and shutting down this instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyteTor
{
    /// <summary>
    /// Interaction logic for ProgramAyarlari.xaml
    /// </summary>
    public partial class ProgramAyarlari : Page
    {
        /// <summary>
        /// The field has the same name as its type, so Ayarlar.ZamanAyari and similar reach the
        /// static members, while Ayarlar.AyarGuncelle uses this instance.
        /// </summary>
        Ayarlar Ayarlar = new Ayarlar();
        public ProgramAyarlari()
        {
            InitializeComponent();
            // Changing IsChecked inside this call raises the check box's Checked or Unchecked
            // event when those handlers are attached. They write back the same value and call it
            // again, which changes nothing further.
            AyarCheckBoxKontrol();
            // Only the static field is reset. The box below still shows the stored text, so a
            // stored 5000 leaves ZamanAyari at 0 but the box showing "5000".
            if(Ayarlar.ZamanAyari > 1000)
            {
                Ayarlar.ZamanAyari = 0;
            }
            ZamanAyariTextBox.Text = Ayarlar.AyarGetir(1);
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Marks the typed text handled, which drops it, when it holds any character outside
            // 0-9. For example, "12" passes and "1a" is dropped whole.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void AyarlarOnayla_Click(object sender, RoutedEventArgs e)
        {
            // An empty box, or digits beyond int range, save nothing.
            int zaman;
            if (!int.TryParse(ZamanAyariTextBox.Text, out zaman))
            {
                MessageBox.Show("Geçerli Bir Zaman Girmeden Kayıt Edemezsiniz!!!");
                return;
            }
            // The time is saved before the panel check, so it is written even when that check then
            // refuses to save.
            Ayarlar.ZamanAyari = zaman;
            Ayarlar.AyarGuncelle(1, Ayarlar.ZamanAyari.ToString());
            // The only refused case is the system enabled with no panel chosen, that is, 1 and 0.
            if(Ayarlar.SistemCheckBoxDurum == 1)
            {
                if(Ayarlar.ProPanelRadioDurum != 0)
                {
                    Ayarlar.AyarGuncelle(2, Ayarlar.SistemCheckBoxDurum.ToString());
                    Ayarlar.AyarGuncelle(3, Ayarlar.ProPanelRadioDurum.ToString());
                    MessageBox.Show("Ayarlar Değişti Program Yeniden Başlatılıyor");
                    // Starts a new copy of the program and closes this one, so values read at
                    // startup, such as ZamanAyari, are loaded afresh.
                    System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location);
                    System.Windows.Application.Current.Shutdown();
                }
                else
                {
                    MessageBox.Show("Panel Alanı Seçmeden Kayıt Edemezsiniz!!!");
                }
            }
            else
            {
                // With the system disabled, the panel choice is saved as it stands, including 0.
                Ayarlar.AyarGuncelle(2, Ayarlar.SistemCheckBoxDurum.ToString());
                Ayarlar.AyarGuncelle(3, Ayarlar.ProPanelRadioDurum.ToString());
                MessageBox.Show("Ayarlar Değişti Program Yeniden Başlatılıyor");
                System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location);
                System.Windows.Application.Current.Shutdown();
            }

        }

        private void SistemKullanCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Ayarlar.SistemCheckBoxDurum = 1;
            AyarCheckBoxKontrol();
        }

        private void SistemKullanCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Ayarlar.SistemCheckBoxDurum = 0;
            AyarCheckBoxKontrol();
        }

        /// <summary>
        /// Sets 1 for this button and 2 for PanelRadio. Nothing here sets the value back to 0.
        /// </summary>
        private void ProRadio_Checked(object sender, RoutedEventArgs e)
        {
            Ayarlar.ProPanelRadioDurum = 1;
        }

        private void PanelRadio_Checked(object sender, RoutedEventArgs e)
        {
            Ayarlar.ProPanelRadioDurum = 2;
        }

        /// <summary>
        /// Copies the static states onto the controls. The check box follows SistemCheckBoxDurum,
        /// and the radios are enabled only while it is checked. ProPanelRadioDurum 0 clears both
        /// radios, 1 checks ProRadio and 2 checks PanelRadio. Any other value leaves them
        /// unchanged.
        /// </summary>
        public void AyarCheckBoxKontrol()
        {
            if(Ayarlar.SistemCheckBoxDurum == 1)
            {
                SistemKullanCheckBox.IsChecked = true;
            }
            else
            {
                SistemKullanCheckBox.IsChecked = false;
            }
            // After the assignment above, this matches SistemCheckBoxDurum == 1.
            if (SistemKullanCheckBox.IsChecked == true)
            {
                ProRadio.IsEnabled = true;
                PanelRadio.IsEnabled = true;
                if (Ayarlar.ProPanelRadioDurum == 0)
                {
                    ProRadio.IsChecked = false;
                    PanelRadio.IsChecked = false;
                }
                else
                {
                    if (Ayarlar.ProPanelRadioDurum == 1)
                    {
                        ProRadio.IsChecked = true;
                        PanelRadio.IsChecked = false;
                    }
                    else if (Ayarlar.ProPanelRadioDurum == 2)
                    {
                        ProRadio.IsChecked = false;
                        PanelRadio.IsChecked = true;
                    }
                }
            }
            else
            {
                // While the system is disabled, the buttons show the stored choice but cannot be
                // changed.
                ProRadio.IsEnabled = false;
                PanelRadio.IsEnabled = false;

                if (Ayarlar.ProPanelRadioDurum == 0)
                {
                    ProRadio.IsChecked = false;
                    PanelRadio.IsChecked = false;
                }
                else
                {
                    if (Ayarlar.ProPanelRadioDurum == 1)
                    {
                        ProRadio.IsChecked = true;
                        PanelRadio.IsChecked = false;
                    }
                    else if (Ayarlar.ProPanelRadioDurum == 2)
                    {
                        ProRadio.IsChecked = false;
                        PanelRadio.IsChecked = true;
                    }
                }
            }
        }
    }
}
