using Tekla.Structures.Dialog.UIControls;
using System.Runtime.CompilerServices;
using Tekla.Structures.Model.UI;
using KUI = Tekla.Structures.Model.UI.Controls;

using Tekla.Structures.ModelInternal;


namespace pelnovel
{
    using System.Windows;
    using System.Windows.Controls;
    using Tekla.Structures.Model;


    /// <summary>
    /// Interaction logic for CS_Floor_Panel_Marking_Panel_Picking_Cast_unit_of_AssemblyUserControl.xaml
    /// </summary>
    public partial class CS_Floor_Panel_Marking_Panel_Picking_Cast_unit_of_AssemblyUserControl : PluginUserControl
    {
        // ==========================================
        // Declaration
        // ==========================================
        private bool m_bErrorFlg = false;
    }
}
