using System.Windows.Controls;

namespace pelnovel
{
    /// <summary>
    /// The base of the WPF user controls that a plug-in's dialog is made of.
    /// </summary>
    public class PluginUserControl : UserControl
    {
    }
}
