// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using System.Collections.Generic;
using Tekla.Structures.Drawing.UI;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// Reaches the drawing editor of the one running Tekla Structures: every handler shares the active drawing and the picker.
    /// </summary>
    public class DrawingHandler
    {
        #region Fields

        private static Drawing activeDrawing;

        private static readonly Picker picker = new Picker();

        #endregion Fields
        #region Methods

        public bool GetConnectionStatus()
        {
            return true;
        }

        /// <summary>
        /// The drawing open in the editor; null when none is open.
        /// </summary>
        public Drawing GetActiveDrawing()
        {
            return activeDrawing;
        }

        /// <summary>
        /// Opens the drawing in the editor; null closes the active one.
        /// </summary>
        public bool SetActiveDrawing(Drawing drawing)
        {
            activeDrawing = drawing;
            return true;
        }

        public Picker GetPicker()
        {
            return picker;
        }

        /// <summary>
        /// Stand-in only: closes the active drawing and forgets the queued picks.
        /// </summary>
        internal static void ResetStandIn()
        {
            activeDrawing = null;
            Picker.Picks.Clear();
        }

        #endregion Methods
    }

    /// <summary>
    /// A drawing and its views.
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// Stand-in only: the views made on this drawing, in order.
        /// </summary>
        public List<View> Views { get; } = new List<View>();
    }
}
