// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System;

namespace Tekla.Structures.Dialog
{
    /// <summary>
    /// Binds a dialog data property to the plug-in attribute of the given name and type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StructuresDialogAttribute : Attribute
    {
        /// <summary>
        /// Binds the property to the attribute.
        /// </summary>
        /// <param name="attributeName">The name of the plug-in attribute</param>
        /// <param name="attributeType">The type of the attribute (Tekla.Structures.Datatype)</param>
        public StructuresDialogAttribute(string attributeName, Type attributeType)
        {
        }
    }
}
