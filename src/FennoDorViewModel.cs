/*
 * Holds the state of a Tekla Structures plugin dialog as bindable properties and keeps two mark
 * item strings in step with the format, precision and unit selections. Mark1Items and Mark2Items
 * each hold entries split on Separator, and each entry is a dot-separated list whose first field
 * is a numeric part code. When an entry is selected in LbMark3RightB or LbMark4RightB, a
 * visibility flag is raised only if that entry is a length or size attribute. Later unit, format
 * or precision choices are then written into fields 1, 2 and 3 of that entry. InitializeSeparator
 * must run before any of these edits, because both the splitting and the rejoining read Separator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

using Tekla.Structures.Datatype;
using Tekla.Structures.Dialog;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;

using String = Tekla.Structures.Datatype.String;

namespace FennoDor
{
    /// <summary>
    /// Every setter raises PropertyChanged with the property's own name after storing the value.
    /// Properties carrying StructuresDialog map to the dialog attribute named in that attribute,
    /// and properties without it are left out of that mapping.
    /// </summary>
    public class FennoDorViewModel : INotifyPropertyChanged
    {
        private string defaultFormatString = string.Empty;
        private ObservableCollection<string> cbMark1Units = new ObservableCollection<string>();
        private string defaultUnits = string.Empty;
        /// <summary>
        /// Starts as three null elements and is replaced by InitializeSeparator. Both helper
        /// methods split on the whole array, but UpdateAttrMarkSettings rejoins entries with
        /// element 0 only.
        /// </summary>
        public string[] Separator = new string[3];

        /// <summary>
        /// The Tekla Integer and String fields are set from plain int and string values, -1 and
        /// string.Empty, through the conversions those types provide.
        /// </summary>
        private Tekla.Structures.Datatype.Integer cbMark1FormatInd = -1;
        private Tekla.Structures.Datatype.Integer cbMark1PrecisionInd = -1;
        private Tekla.Structures.Datatype.String cbMark1TextProp = string.Empty;
        private Tekla.Structures.Datatype.Integer cbMark1UnitsInd = -1;

        private Tekla.Structures.Datatype.Integer cbMark2FormatInd = -1;
        private Tekla.Structures.Datatype.Integer cbMark2PrecisionInd = -1;
        private Tekla.Structures.Datatype.String cbMark2TextProp = string.Empty;
        private Tekla.Structures.Datatype.Integer cbMark2UnitsInd = -1;

        private int cbMark3CreateInd = -1;
        private string cbMark3CreateMark = string.Empty;
        private string cbMark3Format = string.Empty;
        private int cbMark3FormatInd = -1;
        private Tekla.Structures.Datatype.String cBMark3Precision = string.Empty;
        private int cbMark3PrecisionInd = -1;
        private string cbMark3RebarPos = string.Empty;
        /// <summary>
        /// The two rebar-position indexes start at 0, while the other selection indexes start at
        /// -1.
        /// </summary>
        private int cbMark3RebarPosInd = 0;

        /// <summary>
        /// String here is the alias for Tekla.Structures.Datatype.String set up among the usings,
        /// so typeof(String) names the Tekla type and not System.String.
        /// </summary>
        [StructuresDialog("CbMark3TextProp", typeof(String))]
        public string CbMark3TextProp
        {
            get { return this.cbMark3TextProp; }
            set
            {
                // A null assignment is stored as an empty string, so the getter never returns
                // null.
                this.cbMark3TextProp = value ?? string.Empty;
                OnPropertyChanged("CbMark3TextProp");
            }
        }

        private string cbMark3TextProp = string.Empty;
        private Tekla.Structures.Datatype.String cbMark3Units = string.Empty;
        private int cbMark3UnitsInd = -1;

        private int cbMark4CreateInd = -1;
        private string cbMark4CreateMark = string.Empty;
        private string cbMark4Format = string.Empty;
        private int cbMark4FormatInd = -1;
        private string cBMark4Precision = string.Empty;
        private int cBMark4PrecisionInd = -1;
        private string cbMark4RebarPos = string.Empty;
        private int cbMark4RebarPosInd = 0;
        private string cbMark4TextProp = string.Empty;
        private string cbMark4Units = string.Empty;
        private int cbMark4UnitsInd = -1;

        private int cBoxMark1Units = 0;

        /// <summary>
        /// The dialog key "CBoxMark1Units" differs from the cbMark1Units collection and
        /// CbMark1UnitsInd. This integer is stored separately from both.
        /// </summary>
        [StructuresDialog("CBoxMark1Units", typeof(Integer))]
        public int CBoxMark1Units
        {
            get { return this.cBoxMark1Units; }
            set
            {
                this.cBoxMark1Units = value;
                OnPropertyChanged("CBoxMark1Units");
            }
        }

        private string cbTextMark3Attr = string.Empty;

        private string cbTextMark4Attr = string.Empty;
        private ObservableCollection<string> lbMark3Left = new ObservableCollection<string>();
        private int lbMark3LeftInd = 0;
        private ObservableCollection<string> lbMark3RightB = new ObservableCollection<string>();

        /// <summary>
        /// Starts at -1, and the item-editing setters act only when this index is 0 or more. So
        /// nothing is written into Mark1Items until an entry has been selected.
        /// </summary>
        private int lbMark3RightBInd = -1;

        private ObservableCollection<string> lbMark4Left = new ObservableCollection<string>();
        private int lbMark4LeftInd = 0;
        private ObservableCollection<string> lbMark4RightB = new ObservableCollection<string>();

        private int lbMark4RightBInd = -1;

        private string mark1Items = string.Empty;

        private string mark2Items = string.Empty;

        private string protectedString = string.Empty;
        /// <summary>
        /// Both flags start Hidden, and only the RightB index setters change them, through
        /// GetAttrMarkVisibility.
        /// </summary>
        private Visibility stuffIsVisible = Visibility.Hidden;

        private Visibility stuffIsVisibleMark1 = Visibility.Hidden;

        /// <summary>
        /// Replaces the whole array, not just element 0, so Separator ends up with exactly one
        /// element, "~". The method always returns true.
        /// </summary>
        public bool InitializeSeparator()
        {
            Separator = new string[1];
            Separator[0] = "~";

            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first, so a subscriber that detaches between the null
        /// check and the call cannot turn the call into a null dereference.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The dialog attribute key is "mark1Items" with a lowercase m, so stored dialog values are
        /// looked up under that exact string and not under the property name.
        /// </summary>
        [StructuresDialog("mark1Items", typeof(String))]
        public string Mark1Items
        {
            get { return this.mark1Items; }
            set
            {
                // Assigning a null here would make the Length checks in the Mark3 setters and in
                // GetAttrMarkVisibility throw.
                this.mark1Items = value;
                OnPropertyChanged("Mark1Items");
            }
        }

        [StructuresDialog("Mark2Items", typeof(String))]
        public string Mark2Items
        {
            get { return this.mark2Items; }
            set
            {
                this.mark2Items = value;
                OnPropertyChanged("Mark2Items");
            }
        }

        /// <summary>
        /// Has no StructuresDialog attribute, so the unit list itself is not part of the dialog
        /// attribute mapping. Only the selected index CbMark1UnitsInd is mapped.
        /// </summary>
        public ObservableCollection<string> CbMark1Units
        {
            get { return this.cbMark1Units; }
            set
            {
                this.cbMark1Units = value;
                OnPropertyChanged("CbMark1Units");
            }
        }

        [StructuresDialog("CbMark1FormatInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark1FormatInd
        {
            get { return this.cbMark1FormatInd; }
            set
            {
                this.cbMark1FormatInd = value;
                OnPropertyChanged("CbMark1FormatInd");
            }
        }

        [StructuresDialog("CbMark1PrecisionInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark1PrecisionInd
        {
            get { return this.cbMark1PrecisionInd; }
            set
            {
                this.cbMark1PrecisionInd = value;
                OnPropertyChanged("CbMark1PrecisionInd");
            }
        }

        [StructuresDialog("CbMark1TextProp", typeof(String))]
        public Tekla.Structures.Datatype.String CbMark1TextProp
        {
            get { return this.cbMark1TextProp; }
            set
            {
                this.cbMark1TextProp = value;
                OnPropertyChanged("CbMark1TextProp");
            }
        }

        [StructuresDialog("CbMark1UnitsInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark1UnitsInd
        {
            get { return this.cbMark1UnitsInd; }
            set
            {
                this.cbMark1UnitsInd = value;
                OnPropertyChanged("CbMark1UnitsInd");
            }
        }

        [StructuresDialog("CbMark2FormatInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark2FormatInd
        {
            get { return this.cbMark2FormatInd; }
            set
            {
                this.cbMark2FormatInd = value;
                OnPropertyChanged("CbMark2FormatInd");
            }
        }

        [StructuresDialog("CbMark2PrecisionInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark2PrecisionInd
        {
            get { return this.cbMark2PrecisionInd; }
            set
            {
                this.cbMark2PrecisionInd = value;
                OnPropertyChanged("CbMark2PrecisionInd");
            }
        }

        [StructuresDialog("CbMark2TextProp", typeof(String))]
        public Tekla.Structures.Datatype.String CbMark2TextProp
        {
            get { return this.cbMark2TextProp; }
            set
            {
                this.cbMark2TextProp = value;
                OnPropertyChanged("CbMark2TextProp");
            }
        }

        [StructuresDialog("CbMark2UnitsInd", typeof(Integer))]
        public Tekla.Structures.Datatype.Integer CbMark2UnitsInd
        {
            get { return this.cbMark2UnitsInd; }
            set
            {
                this.cbMark2UnitsInd = value;
                OnPropertyChanged("CbMark2UnitsInd");
            }
        }

        [StructuresDialog("CbMark3CreateInd", typeof(Integer))]
        public int CbMark3CreateInd
        {
            get { return this.cbMark3CreateInd; }
            set
            {
                this.cbMark3CreateInd = value;
                OnPropertyChanged("CbMark3CreateInd");
            }
        }

        [StructuresDialog("CbMark3CreateMark", typeof(String))]
        public string CbMark3CreateMark
        {
            get { return this.cbMark3CreateMark; }
            set
            {
                this.cbMark3CreateMark = value;
                OnPropertyChanged("CbMark3CreateMark");
            }
        }

        [StructuresDialog("CbMark3Format", typeof(String))]
        public string CbMark3Format
        {
            get { return this.cbMark3Format; }
            set
            {
                this.cbMark3Format = value;
                OnPropertyChanged("CbMark3Format");
            }
        }

        /// <summary>
        /// The Mark3 format, precision and units setters all edit Mark1Items, the string selected
        /// through LbMark3RightB, and not a separate Mark3 string.
        /// </summary>
        [StructuresDialog("CbMark3FormatInd", typeof(Integer))]
        public int CbMark3FormatInd
        {
            get { return this.cbMark3FormatInd; }
            set
            {
                this.cbMark3FormatInd = value;
                OnPropertyChanged("CbMark3FormatInd");
                // Without a selected entry there is no target, so the new index is only stored and
                // announced.
                if (this.LbMark3RightBInd >= 0)
                {
                    // The loop body ends in break, so it runs at most once. Its real effect is to
                    // skip the update when Mark1Items is empty, because then the loop condition
                    // fails at once.
                    for (int i = 0; i < Mark1Items.Length; i++)
                    {
                        string strTmp = Mark1Items;
                        // Writes the format index into field 2 of the selected entry. Mark1Items
                        // is reassigned afterwards so that the change raises
                        // PropertyChanged("Mark1Items").
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark3RightBInd, value, 2);
                        Mark1Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CBMark3Precision", typeof(String))]
        public Tekla.Structures.Datatype.String CBMark3Precision
        {
            get { return this.cBMark3Precision; }
            set
            {
                this.cBMark3Precision = value;
                OnPropertyChanged("CBMark3Precision");
            }
        }

        [StructuresDialog("CBMark3PrecisionInd", typeof(Integer))]
        public int CBMark3PrecisionInd
        {
            get { return this.cbMark3PrecisionInd; }
            set
            {
                this.cbMark3PrecisionInd = value;
                OnPropertyChanged("CBMark3PrecisionInd");
                if (this.LbMark3RightBInd >= 0)
                {
                    for (int i = 0; i < Mark1Items.Length; i++)
                    {
                        string strTmp = Mark1Items;
                        // Precision goes to field 3. Like the format setter, it copies a negative
                        // index such as -1 into the entry as well.
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark3RightBInd, value, 3);
                        Mark1Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CbMark3RebarPos", typeof(String))]
        public string CbMark3RebarPos
        {
            get { return this.cbMark3RebarPos; }
            set
            {
                this.cbMark3RebarPos = value;
                OnPropertyChanged("CbMark3RebarPos");
            }
        }

        [StructuresDialog("CbMark3RebarPosInd", typeof(Integer))]
        public int CbMark3RebarPosInd
        {
            get { return this.cbMark3RebarPosInd; }
            set
            {
                this.cbMark3RebarPosInd = value;
                OnPropertyChanged("CbMark3RebarPosInd");
            }
        }

        [StructuresDialog("CbMark3Units", typeof(String))]
        public Tekla.Structures.Datatype.String CbMark3Units
        {
            get { return this.cbMark3Units; }
            set
            {
                this.cbMark3Units = value;
                OnPropertyChanged("CbMark3Units");
            }
        }

        [StructuresDialog("CbMark3UnitsInd", typeof(Integer))]
        public int CbMark3UnitsInd
        {
            get { return this.cbMark3UnitsInd; }
            set
            {
                this.cbMark3UnitsInd = value;
                OnPropertyChanged("CbMark3UnitsInd");
                // Unlike the format and precision setters, this one also needs value >= 0.
                // Clearing the unit selection to -1 therefore leaves field 1 of the entry
                // unchanged.
                if (this.LbMark3RightBInd >= 0 && value >= 0)
                {
                    for (int i = 0; i < Mark1Items.Length; i++)
                    {
                        string strTmp = Mark1Items;
                        // Units go to field 1 of the selected entry, so fields 1 to 3 hold units,
                        // format and precision, and field 0 keeps the part code.
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark3RightBInd, value, 1);
                        Mark1Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CbMark4CreateInd", typeof(Integer))]
        public int CbMark4CreateInd
        {
            get { return this.cbMark4CreateInd; }
            set
            {
                this.cbMark4CreateInd = value;
                OnPropertyChanged("CbMark4CreateInd");
            }
        }

        [StructuresDialog("CbMark4CreateMark", typeof(String))]
        public string CbMark4CreateMark
        {
            get { return this.cbMark4CreateMark; }
            set
            {
                this.cbMark4CreateMark = value;
                OnPropertyChanged("CbMark4CreateMark");
            }
        }

        [StructuresDialog("CbMark4Format", typeof(String))]
        public string CbMark4Format
        {
            get { return this.cbMark4Format; }
            set
            {
                this.cbMark4Format = value;
                OnPropertyChanged("CbMark4Format");
            }
        }

        /// <summary>
        /// This and the other Mark4 index setters carry no StructuresDialog attribute. They edit
        /// Mark2Items at the entry selected by LbMark4RightBInd, using the same field positions as
        /// the Mark3 setters.
        /// </summary>
        public int CbMark4FormatInd
        {
            get { return this.cbMark4FormatInd; }
            set
            {
                this.cbMark4FormatInd = value;
                OnPropertyChanged("CbMark4FormatInd");

                if (this.LbMark4RightBInd >= 0)
                {
                    for (int i = 0; i < Mark2Items.Length; i++)
                    {
                        string strTmp = Mark2Items;
                        // Writes the format index into field 2 of the selected Mark2Items entry,
                        // then reassigns Mark2Items so that its change is announced.
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark4RightBInd, value, 2);
                        Mark2Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CBMark4Precision", typeof(String))]
        public string CBMark4Precision
        {
            get { return this.cBMark4Precision; }
            set
            {
                this.cBMark4Precision = value;
                OnPropertyChanged("CBMark4Precision");
            }
        }

        public int CBMark4PrecisionInd
        {
            get { return this.cBMark4PrecisionInd; }
            set
            {
                this.cBMark4PrecisionInd = value;
                OnPropertyChanged("CBMark4PrecisionInd");

                if (this.LbMark4RightBInd >= 0)
                {
                    for (int i = 0; i < Mark2Items.Length; i++)
                    {
                        string strTmp = Mark2Items;
                        // Precision goes to field 3 of the selected Mark2Items entry. A negative
                        // value is written just like any other.
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark4RightBInd, value, 3);
                        Mark2Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CbMark4RebarPos", typeof(String))]
        public string CbMark4RebarPos
        {
            get { return this.cbMark4RebarPos; }
            set
            {
                this.cbMark4RebarPos = value;
                OnPropertyChanged("CbMark4RebarPos");
            }
        }

        [StructuresDialog("CbMark4RebarPosInd", typeof(Integer))]
        public int CbMark4RebarPosInd
        {
            get { return this.cbMark4RebarPosInd; }
            set
            {
                this.cbMark4RebarPosInd = value;
                OnPropertyChanged("CbMark4RebarPosInd");
            }
        }

        [StructuresDialog("CbMark4TextProp", typeof(String))]
        public string CbMark4TextProp
        {
            get { return this.cbMark4TextProp; }
            set
            {
                this.cbMark4TextProp = value;
                OnPropertyChanged("CbMark4TextProp");
            }
        }

        [StructuresDialog("CbMark4Units", typeof(String))]
        public string CbMark4Units
        {
            get { return this.cbMark4Units; }
            set
            {
                this.cbMark4Units = value;
                OnPropertyChanged("CbMark4Units");
            }
        }

        public int CbMark4UnitsInd
        {
            get { return this.cbMark4UnitsInd; }
            set
            {
                this.cbMark4UnitsInd = value;
                OnPropertyChanged("CbMark4UnitsInd");

                // A negative unit index is skipped here too, so the stored unit field of the entry
                // survives a cleared selection.
                if (this.LbMark4RightBInd >= 0 && value >= 0)
                {
                    for (int i = 0; i < Mark2Items.Length; i++)
                    {
                        string strTmp = Mark2Items;
                        UpdateAttrMarkSettings(ref strTmp, this.LbMark4RightBInd, value, 1);
                        Mark2Items = strTmp;
                        break;
                    }
                }
            }
        }

        [StructuresDialog("CbTextMark3Attr", typeof(String))]
        public string CbTextMark3Attr
        {
            get { return this.cbTextMark3Attr; }
            set
            {
                this.cbTextMark3Attr = value;
                OnPropertyChanged("CbTextMark3Attr");
            }
        }

        [StructuresDialog("CbTextMark4Attr", typeof(String))]
        public string CbTextMark4Attr
        {
            get { return this.cbTextMark4Attr; }
            set
            {
                this.cbTextMark4Attr = value;
                OnPropertyChanged("CbTextMark4Attr");
            }
        }

        public ObservableCollection<string> LbMark3Left
        {
            get { return this.lbMark3Left; }
            set
            {
                this.lbMark3Left = value;
                OnPropertyChanged("LbMark3Left");
            }
        }

        public int LbMark3LeftInd
        {
            get { return this.lbMark3LeftInd; }
            set
            {
                this.lbMark3LeftInd = value;
                OnPropertyChanged("LbMark3LeftInd");
            }
        }

        public ObservableCollection<string> LbMark3RightB
        {
            get { return this.lbMark3RightB; }
            set
            {
                this.lbMark3RightB = value;
                OnPropertyChanged("LbMark3RightB");
            }
        }

        /// <summary>
        /// Selecting an entry recalculates StuffIsVisibleMark1 from Mark1Items. An index outside
        /// the entries, including -1, gives Hidden.
        /// </summary>
        public int LbMark3RightBInd
        {
            get { return this.lbMark3RightBInd; }
            set
            {
                this.lbMark3RightBInd = value;
                OnPropertyChanged("LbMark3RightBInd");
                // Uses the current Mark1Items. If that string changes later without the index
                // changing, the flag is not recalculated.
                StuffIsVisibleMark1 = GetAttrMarkVisibility(Mark1Items, value);
            }
        }

        public ObservableCollection<string> LbMark4Left
        {
            get { return this.lbMark4Left; }
            set
            {
                this.lbMark4Left = value;
                OnPropertyChanged("LbMark4Left");
            }
        }

        public int LbMark4LeftInd
        {
            get { return this.lbMark4LeftInd; }
            set
            {
                this.lbMark4LeftInd = value;
                OnPropertyChanged("LbMark4LeftInd");
            }
        }

        public ObservableCollection<string> LbMark4RightB
        {
            get { return this.lbMark4RightB; }
            set
            {
                this.lbMark4RightB = value;
                OnPropertyChanged("LbMark4RightB");
            }
        }

        /// <summary>
        /// Works like LbMark3RightBInd but reads Mark2Items and sets StuffIsVisible, not
        /// StuffIsVisibleMark1.
        /// </summary>
        public int LbMark4RightBInd
        {
            get { return this.lbMark4RightBInd; }
            set
            {
                this.lbMark4RightBInd = value;
                OnPropertyChanged("LbMark4RightBInd");
                StuffIsVisible = GetAttrMarkVisibility(Mark2Items, this.LbMark4RightBInd);
            }
        }

        public string ProtectedString
        {
            get { return this.protectedString; }
            set
            {
                this.protectedString = value;
                OnPropertyChanged("ProtectedString");
            }
        }

        public Visibility StuffIsVisible
        {
            get { return this.stuffIsVisible; }
            set
            {
                this.stuffIsVisible = value;
                OnPropertyChanged("StuffIsVisible");
            }
        }

        public Visibility StuffIsVisibleMark1
        {
            get { return this.stuffIsVisibleMark1; }
            set
            {
                this.stuffIsVisibleMark1 = value;
                OnPropertyChanged("StuffIsVisibleMark1");
            }
        }

        /*
         * Writes value into the field at position fieldIndex of the dot-separated entry
         * at position entryIndex, if that entry is a length or size attribute with four fields.
         */
        private void UpdateAttrMarkSettings(ref string markItems, int entryIndex, int value, int fieldIndex)
        {
            // RemoveEmptyEntries drops empty pieces, so entryIndex counts only non-empty entries.
            // It also means that "a~~b~" is rejoined as "a~b" whenever a write happens.
            string[] entries = markItems.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
            int dwgType = 0;

            // An index past the last entry leaves markItems unchanged. Negative indexes are held
            // back by the callers, which require an index of 0 or more.
            if (entryIndex >= entries.Length)
                return;
            // Field 0 of an entry is parsed as an integer part code. An entry whose first field is
            // not numeric is left untouched.
            string[] fields = entries[entryIndex].Split('.');
            if (int.TryParse(fields[0], out dwgType))
            {
                // Only entries whose code matches the Length or Size part code returned by
                // GetPartCodeValue are edited.
                if (dwgType == pelnovel.Drawings.GetPartCodeValue(pelnovel.Drawings.DrawingPartMark.AttributePartTypes.Length) ||
                    dwgType == pelnovel.Drawings.GetPartCodeValue(pelnovel.Drawings.DrawingPartMark.AttributePartTypes.Size))
                {
                    // The entry must have exactly four fields, so fieldIndex 1 to 3 always lands
                    // inside the array. For example, an entry "N.0.1.2", where N is the length
                    // code, with fieldIndex 2 and value 4 becomes "N.0.4.2".
                    if (fields.Length == 4)
                    {
                        fields[fieldIndex] = value.ToString();
                        entries[entryIndex] = string.Join(".", fields);
                        // The whole string is rebuilt from all entries and assigned back through
                        // the ref parameter. The caller then stores it in Mark1Items or
                        // Mark2Items.
                        markItems = string.Join(Separator[0], entries);
                    }
                }
            }
        }

        /*
         * Returns Visibility value, basis the selected item. If selected item is a length
         * or size attribute, return "Visible" else "Hidden"
         */

        private Visibility GetAttrMarkVisibility(string markItems, int entryIndex)
        {
            bool isLengthOrSize = false;

            // An empty item string hides the controls at once, without splitting.
            if (markItems.Length <= 0)
                return Visibility.Hidden;
            string[] entries = markItems.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
            int dwgType = 0;

            // The range check covers both ends here, so -1 and too-large indexes give Hidden,
            // unlike the update method, which checks only the upper bound.
            if (entryIndex >= 0 && entryIndex < entries.Length)
            {
                string[] fields = entries[entryIndex].Split('.');
                if (int.TryParse(fields[0], out dwgType))
                {
                    // The test uses the same length-or-size codes as UpdateAttrMarkSettings but
                    // does not check the field count. An entry can therefore show the controls
                    // even when the update method would refuse to edit it.
                    if (dwgType == pelnovel.Drawings.GetPartCodeValue(pelnovel.Drawings.DrawingPartMark.AttributePartTypes.Length) ||
                        dwgType == pelnovel.Drawings.GetPartCodeValue(pelnovel.Drawings.DrawingPartMark.AttributePartTypes.Size))
                    {
                        isLengthOrSize = true;
                    }
                }
            }
            if (isLengthOrSize)
                return Visibility.Visible;
            else
                return Visibility.Hidden;
        }
    }
}
