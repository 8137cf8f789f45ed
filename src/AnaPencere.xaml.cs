/*
 * Main window code that loads three numeric settings through Ayarlar.AyarGetir, shows the Anasayfa
 * page and then runs two DispatcherTimers on the UI dispatcher. A repeating timer, kept in the
 * static Ayarlar.SilineceKullaniciKontrolTimer, calls HotSpotUser methods every configured number
 * of minutes. A one-second timer in _timer counts the same period down on tbTime. State is shared
 * with other code through static Ayarlar members, including the tray icon. Minimizing hides the
 * window from the taskbar, and double-clicking the tray icon restores it.
 */
namespace CyteTor
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using CyteTor.Class;

    /// <summary>
    /// AnaPencere.xaml etkileşim mantığı
    /// </summary>
    public partial class AnaPencere : Window
    {
        public AnaPencere()
        {
            InitializeComponent();
            Ayarlar.ZamanAyari = Convert.ToInt32(Ayarlar.AyarGetir(1));
            Ayarlar.SistemCheckBoxDurum = Convert.ToInt32(Ayarlar.AyarGetir(2));
            Ayarlar.ProPanelRadioDurum = Convert.ToInt32(Ayarlar.AyarGetir(3));
            AnaPencereFrame.Content = new Anasayfa();
            // Runs once at startup so the first call does not wait a full interval.
            HotSpotUser.ZamaniGecmisHotSpotKullanicisiSil();
            // Must run before the repeating timer is built, because the timer's callback calls
            // _timer.Stop() and needs _timer to exist.
            TimerYazi(Convert.ToInt32(Ayarlar.AyarGetir(1)));
            // This DispatcherTimer constructor overload starts the timer at once. The interval is
            // fixed here from setting 1 in minutes, so 5 gives a callback every five minutes.
            Ayarlar.SilineceKullaniciKontrolTimer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMinutes(Convert.ToInt32(Ayarlar.AyarGetir(1))), System.Windows.Threading.DispatcherPriority.Normal,
                                                                         delegate
                                                                         {
                                                                             // The countdown is stopped before TimerYazi replaces
                                                                             // _timer. Otherwise the old one-second timer would
                                                                             // keep ticking and writing to tbTime alongside the
                                                                             // new one.
                                                                             _timer.Stop();
                                                                             // Stopping during the work and restarting at the end
                                                                             // keeps slow HotSpotUser calls from overlapping the
                                                                             // next tick.
                                                                             Ayarlar.SilineceKullaniciKontrolTimer.Stop();
                                                                             // A SeciliServerId of 0 means no server is selected,
                                                                             // so HmsdenAl is skipped and only the deletion step
                                                                             // runs.
                                                                             if (Ayarlar.SeciliServerId != 0)
                                                                             {
                                                                                 HotSpotUser.HmsdenAl(Ayarlar.SeciliServerId);
                                                                             }

                                                                             HotSpotUser.ZamaniGecmisHotSpotKullanicisiSil();
                                                                             // Restarts the on-screen countdown so it lines up
                                                                             // with the next cycle of this timer.
                                                                             TimerYazi(Convert.ToInt32(Ayarlar.AyarGetir(1)));
                                                                             Ayarlar.SilineceKullaniciKontrolTimer.Start();
                                                                         }, Application.Current.Dispatcher);
            Ayarlar.BildirimIcon = new System.Windows.Forms.NotifyIcon();
            // The icon file is loaded from the application's base directory. If it is missing,
            // System.Drawing.Icon throws and the window constructor fails.
            Ayarlar.BildirimIcon.Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + @"mainIcon.ico");
            Ayarlar.BildirimIcon.MouseDoubleClick += BildirimIcon_MouseDoubleClick;
            Ayarlar.BildirimIcon.Visible = true;
        }
        public System.Windows.Threading.DispatcherTimer _timer;
        void SilineceKullaniciKontrolTimer_Tick(object sender, EventArgs e)
        {
            Ayarlar.SilineceKullaniciKontrolTimer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMinutes(Convert.ToInt32(Ayarlar.AyarGetir(1))), System.Windows.Threading.DispatcherPriority.Normal,
                                                                                                  delegate
                                                                                                  {
                                                                                                      _timer.Stop();
                                                                                                      Ayarlar.SilineceKullaniciKontrolTimer.Stop();
                                                                                                      if (Ayarlar.SeciliServerId != 0)
                                                                                                      {
                                                                                                          HotSpotUser.HmsdenAl(Ayarlar.SeciliServerId);
                                                                                                      }

                                                                                                      HotSpotUser.ZamaniGecmisHotSpotKullanicisiSil();
                                                                                                      TimerYazi(Convert.ToInt32(Ayarlar.AyarGetir(1)));
                                                                                                      Ayarlar.SilineceKullaniciKontrolTimer.Start();
                                                                                                  }, Application.Current.Dispatcher);
        }
        TimeSpan _time;
        public void AnapencereTimer()
        {
        }
        /// <summary>
        /// Shows Zaman minutes counting down on tbTime in one-second steps, in "c" format. For
        /// example, 2 shows 00:02:00, then 00:01:59, and so on down to 00:00:00, where the timer
        /// stops itself.
        /// </summary>
        public void TimerYazi(int Zaman)
        {
            _time = TimeSpan.FromMinutes(Zaman);

          

            _timer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 1), System.Windows.Threading.DispatcherPriority.Normal, delegate
            {
             
                // The value is displayed before it is decremented, so the full starting time
                // appears first and zero is shown once before stopping.
                tbTime.Text = _time.ToString("c");
                if (_time == TimeSpan.Zero)
                {
                    _timer.Stop();
                }
                _time = _time.Add(TimeSpan.FromSeconds(-1));
            }, Application.Current.Dispatcher);

            _timer.Start();
        }
        /// <summary>
        /// Closes the menu on a left click unless the mouse is captured by a ScrollBar or one of
        /// its descendants. This keeps the menu open while its scroll bar is being dragged. When
        /// nothing is captured, the loop is skipped and the menu closes.
        /// </summary>
        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject dep = Mouse.Captured as DependencyObject;
            while (dep != null)
            {
                if (dep is ScrollBar)
                {
                    return;
                }
                dep = VisualTreeHelper.GetParent(dep);
            }

            MenuToggleButton.IsChecked = false;
        }
        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            // Only string parameters are copied; any other parameter type, or null, does nothing.
            string copyText = e.Parameter as string;
            if (copyText != null)
            {
                try
                {
                    // Clipboard errors are caught and ignored so the copy command never throws
                    // into the UI.
                    Clipboard.SetDataObject(copyText);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Maps list indexes 0 to 3 to pages. Each selection builds a new page instance, so page
        /// state is not kept between visits. Index -1 (no selection) or any other value leaves the
        /// frame unchanged.
        /// </summary>
        private void SolMenuListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int secilen = SolMenuListBox.SelectedIndex;
            if (secilen == 0)
            {
                AnaPencereFrame.Content = new Anasayfa();
            }
            if (secilen == 1)
            {
                AnaPencereFrame.Content = new YoneticiAyarlari();
            }
            if (secilen == 2)
            {
                AnaPencereFrame.Content = new ServerAyarlari();
            }
            if (secilen == 3)
            {
                AnaPencereFrame.Content = new ProgramAyarlari();
            }

        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The top bar and frame are sized to the window width by hand on every resize.
            TopBaslik.Width = ActualWidth;
            AnaPencereFrame.Width = ActualWidth;

            Anasayfa anasayfa = new Anasayfa();
            // Stores the current height in the shared Ayarlar class for use by other code.
            Ayarlar.AnaPencereHeight = ActualHeight;
        }


        /// <summary>
        /// Shows a balloon tip on the shared tray icon. Zaman is passed to ShowBalloonTip as its
        /// timeout in milliseconds.
        /// </summary>
        public void BildirimOlustur(string Title, string Text, int Zaman)
        {

            Ayarlar.BildirimIcon.BalloonTipTitle = Title;
            Ayarlar.BildirimIcon.BalloonTipText = Text;
            Ayarlar.BildirimIcon.ShowBalloonTip(Zaman);
        }
        public void BildirimIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            WindowState = WindowState.Normal;
        }

            private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                // Once it is off the taskbar, the tray icon's double-click handler is the way back
                // to the window.
                this.ShowInTaskbar = false;
                this.BildirimOlustur("Torrelio hotspot Sistemi", "Program Arkaplanda Çalışmaya Devam Edecektir", 400);
            }
            if (WindowState != WindowState.Minimized)
            {
                // Setting Topmost on and then off brings the restored window in front of others
                // without keeping it pinned above them.
                this.Topmost = true;
                this.Topmost = false;

                ShowInTaskbar = true;

            }

        }
    }
    public class ComboboxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// Returning Text makes controls that call ToString, such as a ComboBox, display Text while
        /// Value holds the payload.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
    /// <summary>
    /// Holds plain CLR properties, not dependency properties, so changes to them raise no property
    /// notifications.
    /// </summary>
    public class MikrotikHotSpotUserListClass : DependencyObject
    {
        public string KullaniciAdi { get; set; }
        public string Sifre { get; set; }
        public string Profil { get; set; }
        public int Durum { get; set; }
        public string Id { get; set; }
        public string TelefonNumarasi { get; set; }
        public string SonKullanimZamani { get; set; }
    }
}
