// Stand-in for Tekla Structures' API (Tekla.Structures), a CAD host that is not rebuilt: written for this project.
using System;

namespace Tekla.Structures
{
    /// <summary>
    /// The identifier of a model object.
    /// </summary>
    public class Identifier
    {
        /// <summary>
        /// An identifier that names no object (ID 0).
        /// </summary>
        public Identifier()
        {
        }

        /// <summary>
        /// The identifier with the given number.
        /// </summary>
        public Identifier(int id)
        {
            this.ID = id;
        }

        /// <summary>
        /// The number of the object in the model.
        /// </summary>
        public int ID { get; set; }

        public override bool Equals(object other)
        {
            return other is Identifier identifier && identifier.ID == this.ID;
        }

        public override int GetHashCode()
        {
            return this.ID;
        }
    }

    /// <summary>
    /// The settings of the running Tekla Structures.
    /// </summary>
    public static class TeklaStructuresSettings
    {
        /// <summary>
        /// Reads the advanced option of the name: the stand-in takes it from the environment variable of that name.
        /// </summary>
        /// <returns>False, leaving the value untouched, when the option is not set.</returns>
        public static bool GetAdvancedOption(string name, ref string value)
        {
            string option = Environment.GetEnvironmentVariable(name);
            if (option == null)
            {
                return false;
            }
            value = option;
            return true;
        }
    }

    /// <summary>
    /// Stand-in only: brings the one running Tekla Structures back to its start.
    /// </summary>
    public static class StandIn
    {
        /// <summary>
        /// Forgets every model object, sets the work plane back to global, closes the active drawing, empties the
        /// pick queue, the record of the GraphicsDrawer and the last prompt. Tests call it first.
        /// </summary>
        public static void Reset()
        {
            Model.Model.Objects.Clear();
            Model.Model.LastIdentifier = 0;
            Model.Model.CurrentPlane = new Model.TransformationPlane();
            Drawing.DrawingHandler.ResetStandIn();
            Model.UI.GraphicsDrawer.Drawn.Clear();
            Model.Operations.Operation.LastPrompt = null;
        }
    }
}
