/*
 * Collects one text entry from the user and, when confirmed, appends it to a list owned by the
 * caller. The caller passes in its collection and the window title. The text box value lives in
 * TBoxAttribute, which raises PropertyChanged so bindings see each change. The confirm button adds
 * non-empty text and closes the window, and the other button closes it without changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FennoDor 
{
    /// <summary>
    /// Interaction logic for FormSettings.xaml
    /// </summary>

    public partial class UserDefinedDialog : Window, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The caller's collection, stored as a reference, so items added here show up in the
        /// caller's list.
        /// </summary>
        private ObservableCollection<string> m_rightListEntries;
        private string m_tBoxAttribute = string.Empty;
        #endregion
        #region Delegates and Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Constructors
        public UserDefinedDialog(ObservableCollection<string> rightListEntries, string dialogTitle)
        {
            // Set before InitializeComponent, so bindings created while the XAML loads resolve
            // against this window.
            this.DataContext = this;
            m_rightListEntries = rightListEntries;
            Title = dialogTitle;
            InitializeComponent();
        }
        #endregion
        #region Properties
        public string TBoxAttribute
        {
            get { return m_tBoxAttribute; }
            set
            {
                m_tBoxAttribute = value;
                OnPropertyChanged(nameof(TBoxAttribute));
            }
        }
        #endregion
        #region Private methods
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Empty text is not added, so confirming a blank box just closes the dialog.
            if (TBoxAttribute != string.Empty)
                m_rightListEntries.Add(TBoxAttribute);
            Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region Pro/protected method
        /// <summary>
        /// Returns the current text whether or not it was added to the list.
        /// </summary>
        internal string GetText()
        {
            return TBoxAttribute;
        }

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
