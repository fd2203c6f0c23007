// Stand-in for the DevExpress WPF editors (DevExpress.Xpf.Editors) that the grid's columns use;
// see Grid.cs beside this file.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Only Search is defined here; DevExpress's GlyphKind has many more glyph values.
    /// </summary>
    public enum GlyphKind
    {
        Search
    }

    public class ButtonInfo
    {
        public GlyphKind GlyphKind { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick(object sender, RoutedEventArgs e)
        {
            if (Click != null)
            {
                Click(sender, e);
            }
        }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public class ButtonEditSettings
    {
        public bool AllowDefaultButton { get; set; }
        public Collection<ButtonInfo> Buttons { get; } = new Collection<ButtonInfo>();
    }
}
