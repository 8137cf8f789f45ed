/*
 * Runs the login window. On creation it offers an update when the local version number is below
 * the remote one. It then restores the start-with-Windows and remember-me check boxes and the
 * saved credentials from the current user's registry. The login button checks the fields and calls
 * User.UserLogin, and on success opens AnaPencere and closes itself. On closing, the credentials
 * are written back encrypted with Sifreleme, or replaced by encrypted empty strings when
 * remember-me is off, so the next start can read them through the same key.
 */
using CyteTor.Class;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyteTor
{
    /// <summary>
    /// LoginForm.xaml etkileşim mantığı
    /// </summary>
    public partial class LoginForm : Window
    {

        Ayarlar Ayarlar = new Ayarlar();
        Sifreleme Sifreleme = new Sifreleme();
        Class.Version Version = new Class.Version();
        ProgramUpdate ProgramUpdate = new ProgramUpdate();
        private RegistryKey RegeditYaz;
        private RegistryKey RegeditOku;
        /// <summary>
        /// Set to true just before Close after a successful login, so it already reads true while
        /// the window closes.
        /// </summary>
        public bool LoginDurum = false;

        public LoginForm()
        {
            InitializeComponent();

            // Kontrol Ediliyor
            if (Convert.ToInt32(Ayarlar.localVersion.Replace(".", "")) < Convert.ToInt32(Ayarlar.remoteVersion))
            {
                // Dots are stripped before the comparison, so a local version "1.0.5" becomes 105
                // and this prompt appears only if the remote value converts to a larger integer,
                // such as 106. If either value fails to parse, the constructor throws.
                if (MessageBox.Show("Yeni Sürüm Mevcut Güncellemek İstermisiniz", "Güncelleme", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Only a Yes answer starts the download of the installer; No continues to the
                    // normal login form.
                    ProgramUpdate.BeginDownload(Ayarlar.remoteFile, Ayarlar.IndirmeDizini, Ayarlar.remoteVersion, "Torrelio Hotspot Sistemi.msi");
                }
            }

            // CreateSubKey runs first so the key exists before OpenSubKey opens it writable. On a
            // first run, OpenSubKey would otherwise return null and every later read from
            // RegeditOku would throw.
            RegeditYaz = Registry.CurrentUser.CreateSubKey(Ayarlar.UygulamaAdi); //Regedit E Yazdırma
            RegeditOku = Registry.CurrentUser.OpenSubKey(Ayarlar.UygulamaAdi, true); //Regedit Den Okuma

            //Reg Key
            try
            {
                // GetValue returns null when the Run value is missing, so ToString throws and the
                // empty catch leaves the box unchecked. The stored path is compared with its
                // quotes, the same form the change handler writes.
                string BaslanggitaCalistirRegeditKeys = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true).GetValue("CyteTor.exe").ToString();
                string BaslanggitaCalistirExePath = "\"" + Assembly.GetExecutingAssembly().Location + "\"";

                if (BaslanggitaCalistirRegeditKeys == BaslanggitaCalistirExePath)
                {
                    LoginFormBaslangictaCalistirCheckBox.IsChecked = true;
                }
            }
            catch { }

            //Eğer 'Beni Hatırla' u Evet olarak setlemiş ise ona göre return et
            try
            {
                // SetValue stores a bool as the text "True" or "False", which is why the saved
                // flag is compared as a string. A missing value throws and leaves the box
                // unchecked.
                string LoginFormBeniHatirlaCheckBox = RegeditOku.GetValue("LoginFormBeniHatirlaCheckBox").ToString();

                if (LoginFormBeniHatirlaCheckBox == "True")
                {
                    this.LoginFormBeniHatirlaCheckBox.IsChecked = true;
                }
            }
            catch { }

            //Eğer 'Beni Hatırla'  evet olarak set liyse kullanıcı adı ve şifresini getir
            if (LoginFormBeniHatirlaCheckBox.IsChecked == true)
            {
                try
                {
                    // An encrypted empty string is still non-empty Base64 text (one padding
                    // block). Values cleared on close therefore pass this test and decrypt back to
                    // empty fields.
                    if (RegeditOku.GetValue("KullaniciAdi").ToString() != null && RegeditOku.GetValue("KullaniciAdi").ToString() != "" && RegeditOku.GetValue("KullaniciSifre").ToString() != null && RegeditOku.GetValue("KullaniciSifre").ToString() != "")
                    {
                        LoginKullaniciAdiText.Text = Sifreleme.Decrypt(RegeditOku.GetValue("KullaniciAdi").ToString(), true); //Şifreli Kaydı Çözdür
                        LoginKullaniciSifre.Password = Sifreleme.Decrypt(RegeditOku.GetValue("KullaniciSifre").ToString(), true); //Şifreli Kaydı Çözdür
                    }
                }
                catch { }
            }
        }

        //Pencere Kaydırma Fonksiyonu
        private void LoginFormSurukleBirak(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //Çıkış Buton Fonksiyonları Başlangıç
        private void LoginFormCikisButtonMouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void LoginFormCikisButtonMouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void LoginFormCikisButtonClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        //Çıkış Buton Fonksiyonları Bitiş

        //Giriş Kontrol
        private async void LoginGirisButton_ClickAsync(object sender, RoutedEventArgs e)
        {
            // Empty fields are rejected before any database call, and the alert opens without the
            // loading overlay.
            if (LoginKullaniciAdiText.Text == "" || LoginKullaniciSifre.Password == "")
            {
                KulaniciAdiSifreHataAlertText.Text = "Kullanıcıadınız veya Şifreniz Boş!";
                KulaniciAdiSifreHataAlert.IsOpen = true;
            }
            else
            {
                // The overlay stays visible after a failed attempt until the alert is clicked
                // away.
                PreloadArkaplan.Visibility = Visibility.Visible;
                PreloadResmi.Visibility = Visibility.Visible;

                if (PreloadArkaplan.Visibility == Visibility.Visible)
                {
                    if (PreloadResmi.Visibility == Visibility.Visible)
                    {
                        try
                        {
                            User usr = new User();
                            // UserLogin runs synchronously on the UI thread. A database exception
                            // lands in the catch below, and its message is shown in the same
                            // alert.
                            int LoginResult = usr.UserLogin(LoginKullaniciAdiText.Text, LoginKullaniciSifre.Password);

                            if (LoginResult == 1)
                            {
                                // The two one-second awaits show the overlay and then the success
                                // text before the main window opens, without blocking the UI
                                // thread.
                                await Task.Delay(1000);
                                LoginGirisBasariliText.Visibility = Visibility.Visible;
                                await Task.Delay(1000);

                                LoginDurum = true;

                                AnaPencere anaPencere = new AnaPencere();
                                anaPencere.Show();
                                this.Close();
                            }
                            else
                            {
                                KulaniciAdiSifreHataAlertText.Text = "Kullanıcıadınız veya Şifreniz Hatalı!";
                                KulaniciAdiSifreHataAlert.IsOpen = true;
                            }
                        }
                        catch (Exception hata)
                        {
                            KulaniciAdiSifreHataAlertText.Text = hata.Message;
                            KulaniciAdiSifreHataAlert.IsOpen = true;
                        }

                    }
                }
            }
        }
        //Hata Uyarı İşlemleri
        private void KulaniciAdiSifreHataAlertMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Apart from closing the alert, this is the only place the loading overlay is hidden
            // again.
            KulaniciAdiSifreHataAlert.IsOpen = false;
            PreloadArkaplan.Visibility = Visibility.Hidden;
            PreloadResmi.Visibility = Visibility.Hidden;
        }
        //Hata Uyarı İşlemleri Bitiş

        private void LoginForm_Closing(object sender, CancelEventArgs e)
        {
            //Beni Hatırla Kontrolü
            if (LoginFormBeniHatirlaCheckBox.IsChecked == true)
            {
                // Both values use Encrypt with hashing, matching the Decrypt calls in the
                // constructor, and the bool flag is stored as the text the constructor compares
                // with "True".
                RegeditYaz.SetValue("KullaniciAdi", Sifreleme.Encrypt(LoginKullaniciAdiText.Text, true)); //Şifreli Kaydı Oluştur
                RegeditYaz.SetValue("KullaniciSifre", Sifreleme.Encrypt(LoginKullaniciSifre.Password, true)); //Şifreli Kaydı Oluştur
                RegeditYaz.SetValue("LoginFormBeniHatirlaCheckBox", true);
            }
            else
            {
                // With remember-me off, the values are overwritten with encrypted empty strings
                // rather than deleted.
                RegeditYaz.SetValue("KullaniciAdi", Sifreleme.Encrypt("", true));
                RegeditYaz.SetValue("KullaniciSifre", Sifreleme.Encrypt("", true));
                RegeditYaz.SetValue("LoginFormBeniHatirlaCheckBox", false);
            }
        }

        private void LoginFormBaslangictaCalistirCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            if (LoginFormBaslangictaCalistirCheckBox.IsChecked == true)
            {
                // Writes the quoted executable path under the value name CyteTor.exe, the exact
                // form the constructor compares against. The choice is also recorded in the
                // application's own key.
                Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true).SetValue("CyteTor.exe", "\"" + Assembly.GetExecutingAssembly().Location + "\"");
                RegeditYaz.SetValue("LoginFormBaslangictaCalistirCheckBox", true);
            }
            else
            {
                // Removing the Run value stops Windows from starting the program at logon.
                Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true).DeleteValue("CyteTor.exe");
                RegeditYaz.SetValue("LoginFormBaslangictaCalistirCheckBox", false);
            }
        }
    }
}
