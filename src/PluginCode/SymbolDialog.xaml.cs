/*
 * Lets the user pick a symbol library file and a symbol number, then appends a text entry for that
 * pair to a list owned by the caller. After the XAML loads, the constructor fills both choice
 * lists: library names from the Tekla drawing API, each passed through localization, and numbers 0
 * to 255. The two index properties hold the current selections. GetText joins the two selections
 * into one string. The confirm button appends that string and closes only when it is non-empty,
 * and the other button closes the window without changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FennoDor 
{
    /// <summary>
    /// Interaction logic for SymbolDialog.xaml
    /// </summary>

    public partial class SymbolDialog : Window, INotifyPropertyChanged
    {
        #region Fields
        private ObservableCollection<string> m_rightListEntries;
        /// <summary>
        /// Filled in place by LoadAttributes, so the collection's own change events update any
        /// bound list without replacing the property.
        /// </summary>
        private ObservableCollection<string> m_cbSymbolFile = new ObservableCollection<string>();
        private int m_cbSymbolFileIndex = 0;
        private ObservableCollection<string> m_cboxSymbolNumber = new ObservableCollection<string>();
        private int m_cboxSymbolNumberIndex = 0;
        #endregion
        #region Delegates and Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Constructors
        public SymbolDialog(ObservableCollection<string> rightListEntries)
        {
            // Set before InitializeComponent so bindings in the XAML resolve against this window.
            this.DataContext = this;
            m_rightListEntries = rightListEntries;
            InitializeComponent();
            // Runs after InitializeComponent, so the window is loaded before the two collections
            // are filled.
            LoadAttributes();
        }
        #endregion
        #region Properties
        public ObservableCollection<string> CbSymbolFile
        {
            get { return m_cbSymbolFile; }
            set
            {
                m_cbSymbolFile = value;
                OnPropertyChanged(nameof(CbSymbolFile));
            }
        }
        public ObservableCollection<string> CboxSymbolNumber
        {
            get { return m_cboxSymbolNumber; }
            set
            {
                m_cboxSymbolNumber = value;
                OnPropertyChanged(nameof(CboxSymbolNumber));
            }
        }
        public int CbSymbolFileIndex
        {
            get { return m_cbSymbolFileIndex; }
            set
            {
                m_cbSymbolFileIndex = value;
                OnPropertyChanged(nameof(CbSymbolFileIndex));
            }
        }
        public int CboxSymbolNumberIndex
        {
            get { return m_cboxSymbolNumberIndex; }
            set
            {
                m_cboxSymbolNumberIndex = value;
                OnPropertyChanged(nameof(CboxSymbolNumberIndex));
            }
        }

        #endregion
        #region Public methods
        public string GetText()
        {
            // An index of -1 means nothing is selected in that list, and then the result is the
            // empty string.
            if ((CbSymbolFileIndex != -1) && (CboxSymbolNumberIndex != -1))
            {
                string text = CbSymbolFile[CbSymbolFileIndex].ToString();
                // Example: if file entry "A" and number entry "12" are selected, the result is "A
                // - Symbol 12". The file part is the localized name held in the list, not the raw
                // library name.
                text = text + " - " + "Symbol " + CboxSymbolNumber[CboxSymbolNumberIndex].ToString();
                return text;
            }
            return string.Empty;
        }
        #endregion
        #region Private methods
        public void LoadAttributes()
        {
            // The libraries come from the Tekla drawing API, and each name is localized before it
            // is stored, so the list holds display text.
            Tekla.Structures.Drawing.StringList symbolLibraries = Tekla.Structures.Drawing.SymbolLibrary.GetSymbolLibraries(true);
            foreach (string fileName in symbolLibraries)
            {
                CbSymbolFile.Add((pelnovel.Loc.Localization.GetText(fileName)));
            }
            // Offers the numbers 0 to 255 as strings, so a number index of n selects the text of
            // n.
            for (int index = 0; index < 256; index++)
            {
                CboxSymbolNumber.Add(index.ToString());
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string symbolText = string.Empty;
            // Close is inside this block, so with no valid selection the button leaves the dialog
            // open.
            if ((symbolText = GetText())!= string.Empty)
            {
                if (symbolText != string.Empty)
                    m_rightListEntries.Add(symbolText);
                    Close();
            }
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region Pro/protected method

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
