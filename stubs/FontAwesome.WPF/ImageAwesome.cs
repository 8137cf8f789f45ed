// Stand-in for the FontAwesome.WPF package, which NuGet does not serve here: ImageAwesome is a blank
// placeholder with the members that CyteTor's XAML sets; it draws no icon.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        Spinner
    }

    public class ImageAwesome : Control
    {
        public FontAwesomeIcon Icon { get; set; }
        public bool Spin { get; set; }
    }
}
