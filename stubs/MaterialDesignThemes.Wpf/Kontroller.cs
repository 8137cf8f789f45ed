// Stand-in for the MaterialDesignThemes package (MaterialDesignThemes.Wpf), which NuGet does not
// serve here: only the controls and members that CyteTor's windows use, under the same XAML namespace.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>Shows its content, and LeftDrawerContent at the left while IsLeftDrawerOpen.</summary>
    public class DrawerHost : ContentControl
    {
        public static readonly DependencyProperty LeftDrawerContentProperty = DependencyProperty.Register("LeftDrawerContent", typeof(object), typeof(DrawerHost));
        public static readonly DependencyProperty IsLeftDrawerOpenProperty = DependencyProperty.Register("IsLeftDrawerOpen", typeof(bool), typeof(DrawerHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static DrawerHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawerHost), new FrameworkPropertyMetadata(typeof(DrawerHost)));
        }

        public object LeftDrawerContent
        {
            get { return GetValue(LeftDrawerContentProperty); }
            set { SetValue(LeftDrawerContentProperty, value); }
        }

        public bool IsLeftDrawerOpen
        {
            get { return (bool)GetValue(IsLeftDrawerOpenProperty); }
            set { SetValue(IsLeftDrawerOpenProperty, value); }
        }
    }

    /// <summary>
    /// Only two modes exist here, while MaterialDesignThemes' ColorZoneMode has more, such as
    /// PrimaryDark and Accent.
    /// </summary>
    public enum ColorZoneMode
    {
        Standard,
        PrimaryMid
    }

    /// <summary>Shows its content on the primary colour when Mode is PrimaryMid.</summary>
    public class ColorZone : ContentControl
    {
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(ColorZoneMode), typeof(ColorZone), new PropertyMetadata(ColorZoneMode.Standard));

        static ColorZone()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorZone), new FrameworkPropertyMetadata(typeof(ColorZone)));
        }

        public ColorZoneMode Mode
        {
            get { return (ColorZoneMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }
    }

    /// <summary>
    /// Shows DialogContent over the page while IsOpen; while closed it has no background, so clicks
    /// reach the page under it. CloseDialogCommand closes the host that holds the command's source.
    /// </summary>
    [TemplatePart(Name = "PART_Perde", Type = typeof(FrameworkElement))]
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register("DialogContent", typeof(object), typeof(DialogHost));
        public static readonly DependencyProperty CloseOnClickAwayProperty = DependencyProperty.Register("CloseOnClickAway", typeof(bool), typeof(DialogHost), new PropertyMetadata(false));

        private FrameworkElement perde;

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public DialogHost()
        {
            // The command parameter is ignored here and the host just closes. In
            // MaterialDesignThemes the parameter is passed on as the dialog's close result.
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => IsOpen = false));
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        public bool CloseOnClickAway
        {
            get { return (bool)GetValue(CloseOnClickAwayProperty); }
            set { SetValue(CloseOnClickAwayProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            perde = GetTemplateChild("PART_Perde") as FrameworkElement;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Only a click on the dimmed backdrop itself is outside the dialog.
            if (CloseOnClickAway && perde != null && e.OriginalSource == perde)
            {
                IsOpen = false;
            }
        }
    }

    /// <summary>Hint shows its text in grey inside an empty text or password box.</summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached("Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, HintDegisti));

        /// <summary>
        /// Here only a TextBox or PasswordBox shows the hint, painted as its background brush. In
        /// MaterialDesignThemes the hint is drawn by the control styles and is also shown by other
        /// controls such as ComboBox.
        /// </summary>
        private static void HintDegisti(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control kutu = d as Control;
            if (!(kutu is TextBox) && !(kutu is PasswordBox))
            {
                return;
            }
            VisualBrush ipucu = new VisualBrush(new TextBlock { Text = Convert.ToString(e.NewValue), Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) })
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left
            };
            RoutedEventHandler guncelle = (s, a) =>
            {
                if (((kutu as TextBox)?.Text ?? ((PasswordBox)kutu).Password) == "")
                {
                    kutu.Background = ipucu;
                }
                else
                {
                    kutu.ClearValue(Control.BackgroundProperty);
                }
            };
            kutu.Loaded += guncelle;
            if (kutu is TextBox metinKutusu)
            {
                metinKutusu.TextChanged += (s, a) => guncelle(s, a);
            }
            else
            {
                ((PasswordBox)kutu).PasswordChanged += guncelle;
            }
        }

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }
    }

    /// <summary>A time typed as text, e.g. "14:30".</summary>
    public class TimePicker : TextBox
    {
        /// <summary>
        /// A plain property that changes nothing here. In MaterialDesignThemes Is24Hours is a
        /// dependency property of a clock picker that selects 24-hour display.
        /// </summary>
        public bool Is24Hours { get; set; }
    }
}
