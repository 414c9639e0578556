/*
 * Holds the settings that a Tekla Structures plugin reads from its dialog. Each public field is
 * tied by its StructuresField attribute to the attribute name in quotes. The plugin framework
 * loads and saves values through that name, not the field name. Integer fields hold numeric
 * settings, and string fields hold text settings.
 */
using Tekla.Structures.Plugins;
namespace FennoDor
{
    public class PluginData
    {
        [StructuresField("CbMark1FormatInd")]
        public int CbMark1FormatInd;

        [StructuresField("CbMark1PrecisionInd")]
        public int CbMark1PrecisionInd;

        [StructuresField("CbMark1TextProp")]
        public string CbMark1TextProp;

        [StructuresField("CbMark3CreateInd")]
        public int CbMark3CreateInd;

        [StructuresField("CbMark4CreateInd")]
        public int CbMark4CreateInd;

        [StructuresField("CbMark1UnitsInd")]
        public int CbMark1UnitsInd;

        [StructuresField("CbMark2FormatInd")]
        public int CbMark2FormatInd;

        [StructuresField("CbMark2PrecisionInd")]
        public int CbMark2PrecisionInd;

        [StructuresField("CbMark2TextProp")]
        public string CbMark2TextProp;

        [StructuresField("CbMark2UnitsInd")]
        public int CbMark2UnitsInd;

        [StructuresField("CbMark3RebarPosInd")]
        public int CbMark3RebarPosInd;

        [StructuresField("CbMark4RebarPosInd")]
        public int CbMark4RebarPosInd;

        [StructuresField("CbMark3TextProp")]
        public string CbMark3TextProp;

        [StructuresField("CbMark4TextProp")]
        public string CbMark4TextProp;

        [StructuresField("CbTextMark3Attr")]
        public string CbTextMark3Attr;

        [StructuresField("CbTextMark4Attr")]
        public string CbTextMark4Attr;

        /// <summary>
        /// The attribute name starts in lower case while the field name does not, and only the
        /// quoted name is used for the mapping.
        /// </summary>
        [StructuresField("mark1Items")]
        public string Mark1Items;

        [StructuresField("Mark2Items")]
        public string Mark2Items;
    }
}
