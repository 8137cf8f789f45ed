/*
 * Declares a static XamlDictionary class whose static constructor is empty.
 */
using System.Windows;

namespace ShowMeTheXAML
{
    public static class XamlDictionary
    {
        static XamlDictionary()
        {
        }
    }
}
