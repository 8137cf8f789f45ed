/*
 * Row model for a server grid: plain auto-properties for the check box, name, IP, user name,
 * password and text Id, plus BooleanFlag, a WPF dependency property that defaults to false and so
 * supports binding and change notification.
 */
using System.Windows;

namespace CyteTor
{
    public class ServerDataGridOlustur : DependencyObject
    {
        public bool UserCheckBox { get; set; }
        public string ServerAdi { get; set; }
        public string ServerIp { get; set; }
        public string KullaniciAdi { get; set; }
        public string Sifre { get; set; }
        public string Id { get; set; }
        public bool BooleanFlag
        {
            get { return (bool)GetValue(BooleanFlagProperty); }
            set { SetValue(BooleanFlagProperty, value); }
        }

        public static readonly DependencyProperty BooleanFlagProperty = DependencyProperty.Register("BooleanFlag", typeof(bool), typeof(ServerDataGridOlustur), new UIPropertyMetadata(false));
    }
}
