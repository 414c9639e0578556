/*
 * Derives an identification key from the volume serial number of the drive the application starts
 * from, shows it, and lets the user enter a serial number. The constructor builds the controls,
 * localizes each two-element string array in place, and copies index 0 of each onto the labels and
 * buttons. The Load event computes the key. It puts a display form in textBoxIdKey and a second
 * form in id_key_temp, which the email handler appends to the command it launches. Clicking
 * buttonCopy stores textBox1's text for the SerialNumber property and closes with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Drawing;
using System.Diagnostics;

namespace pelnovel
{
    public class SerialNumberDialog : Form
    {
        public const string SerialNumberDialogFormName = "CS Serial Number 1.4";

        private CSLocalization localization;
        /// <summary>
        /// id_key_temp holds the same two numbers as the displayed key but with the SERIAL_NUMBER
        /// prefix, and stays empty until Load runs FileId.
        /// </summary>
        private string					id_key_temp, serial_number;

        private Button buttonCopy;
        private TextBox textBox1;
        private Label labelCustomerData;
        private Label labelIdKey;
        private Label labelJavaFix;
        private PictureBox pictureBox1;
        private Button buttonClose;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private Label labelTitle;
        private TextBox textBoxIdKey;
      
        /// <summary>
        /// Each array holds two values passed to CSLocalization.GetText, and the constructor
        /// overwrites index 0 with the result, so index 0 is localized only after LocalizeStrings
        /// has run; InitializeComponent uses the same arguments as index 1 for the controls'
        /// initial texts.
        /// </summary>
        private string[] ID_KEY = { cb.auh(93574), cb.auh(93587) };
        private string[] SERIAL_NUMBER = { cb.auh(86770), cb.auh(86671) };
        private string[] COPY = { cb.auh(86674), cb.auh(86692) };
        private string[] INFO_EMAIL_BODY = { cb.auh(86699), cb.auh(86887) };
        private string[] INFO_EMAIL_CMD = { cb.auh(86794), cb.auh(86828) };
        private string[] INFO_EMAIL_LABEL = { cb.auh(86979), cb.auh(87037) };
        private string[] DIALOG_TITLE = { cb.auh(93902), cb.auh(93840) };
        private string[] GET_LICENSE = { cb.auh(86077), cb.auh(86249) };
        private string[] CLOSE = { cb.auh(86957), cb.auh(86970) };
        private string[] BROWSER_ERROR_TITLE = { cb.auh(87116), cb.auh(87151) };
        private string[] BROWSER_ERROR_PART_1 = { cb.auh(87047), cb.auh(87244) };
        private string[] BROWSER_ERROR_PART_2 = { cb.auh(87176), cb.auh(87217) };
        private string[] ARCHIVED = { cb.auh(86091), cb.auh(86017) };

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes of all created components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
		[DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
            string PathName,
            StringBuilder VolumeNameBuffer,
            UInt32 VolumeNameSize,
            ref UInt32 VolumeSerialNumber,
            ref UInt32 MaximumComponentLength,
            ref UInt32 FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            UInt32 FileSystemNameSize
        );
  
        public SerialNumberDialog()
        {
            // Controls must exist before the localized texts are assigned to them below.
            InitializeComponent();
			
            Text = cb.auh(86404);
            
			localization = new CSLocalization("");

            TopMost = true;
            serial_number = string.Empty;
            id_key_temp = string.Empty;          
            
            LocalizeStrings(DIALOG_TITLE);
            LocalizeStrings(GET_LICENSE);
            LocalizeStrings(COPY);
            LocalizeStrings(ARCHIVED);
            LocalizeStrings(ID_KEY);
            LocalizeStrings(SERIAL_NUMBER);
            LocalizeStrings(INFO_EMAIL_LABEL);
            LocalizeStrings(INFO_EMAIL_CMD);
            LocalizeStrings(INFO_EMAIL_BODY);
            LocalizeStrings(BROWSER_ERROR_TITLE);
            LocalizeStrings(BROWSER_ERROR_PART_1);
            LocalizeStrings(BROWSER_ERROR_PART_2);
            LocalizeStrings(CLOSE);
            
            
            buttonCopy.Text = COPY[0];
            labelCustomerData.Text = ARCHIVED[0];
            labelIdKey.Text = GET_LICENSE[0];
            labelJavaFix.Text = INFO_EMAIL_LABEL[0];
            labelTitle.Text = DIALOG_TITLE[0];
            buttonClose.Text = CLOSE[0];
            
            // Called directly to make tableLayoutPanel1 repaint after the texts changed; the same
            // handler is wired to the TextChanged events of labelCustomerData and labelIdKey.
            labelTitle_TextChanged( this, new EventArgs() );
        }

        /// <summary>
        /// Empty until buttonClose_Click copies textBox1's text.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serial_number;
            }
        }
        
        /// <summary>
        /// Wired to buttonClose's Click. Appends id_key_temp to the localized body, formats that
        /// with the command, and hands the result to Process.Start; any exception shows one message
        /// box built from the three error texts.
        /// </summary>
        private void buttonEmailSend_Click(object sender, EventArgs e)
        {
            try
            {              
                string url = INFO_EMAIL_BODY[0] + cb.auh(12916) + id_key_temp;
 
				string parameters = string.Format(cb.auh(87378), cb.auh(87410), INFO_EMAIL_CMD[0], url);
				
				Process.Start(parameters);
            }
            catch (Exception)
            {
                MessageBox.Show(BROWSER_ERROR_TITLE[0] + cb.auh(87316)
                + BROWSER_ERROR_PART_1[0] + cb.auh(13217)
                + BROWSER_ERROR_PART_2[0] + cb.auh(13217));
            }
        }
        
        /// <summary>
        /// Wired to buttonCopy's Click; the entered text is captured before closing so SerialNumber
        /// can still be read after the form closes.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            serial_number = textBox1.Text;
			    DialogResult = DialogResult.OK;
          Close();
        }

        private void FileId()
        {
            //Generate a key using harddrive serial number

            DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
            string strTempDrive = di.Root.ToString();

            // Only the root's drive letter is kept and joined to a fixed suffix to form the path
            // passed to GetVolumeInformation.
            char cTemp = strTempDrive[0];
            string Drive = cTemp + cb.auh(86365);
            UInt32 serNum = 0, serNumLength = 0;
            StringBuilder volname = new StringBuilder(256);
            UInt32 volnameSize = 0;
            StringBuilder sysType = new StringBuilder(256);
            try
            {
                long retVal = GetVolumeInformation(Drive, volname, (UInt32)volname.Capacity, ref serNum, ref serNumLength, ref volnameSize, sysType, (UInt32)sysType.Capacity);
            }
            catch
            {
                // If the native call throws, the key is derived from a serial of zero.
                serNum = 0;
            }

            UInt32 now = serNum;
            // UInt32 subtraction, so in an unchecked context a serial below 1964 wraps, e.g. 0
            // gives 4294965332.
            UInt32 last4digits = now - 1964;

            string str = last4digits.ToString();
            // Keeps the last four decimal digits, e.g. serial 123456789 gives 123454825, shortstr
            // "4825" and b = 33775; fewer than four digits (serial 1964 gives 0) makes Substring
            // throw ArgumentOutOfRangeException.
            string shortstr = str.Substring(str.Length - 4, 4);

            Int32 a = Int32.Parse(shortstr);
            Int32 b = a * 7;

            textBoxIdKey.Text = ID_KEY[0] + cb.auh(12916) + last4digits.ToString() + cb.auh(92284) + b.ToString(); 
            // Matching the form's back color makes the read-only borderless box look like a label.
            textBoxIdKey.BackColor = BackColor;

            id_key_temp = SERIAL_NUMBER[0] + cb.auh(12916) + last4digits.ToString() + cb.auh(92284) + b.ToString(); 
        }

        private void LocalizeStrings(string[] strings)
        {
            // Modifies the caller's array in place, replacing index 0 with the looked-up text.
            strings[0] = localization.GetText(strings[0], strings[1]);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The key is computed on Load rather than in the constructor, so textBoxIdKey keeps
            // its designer text until the form is shown.
            FileId();
        }

        private void labelTitle_TextChanged(object sender, EventArgs e)
        {
            tableLayoutPanel1.Update();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SerialNumberDialog));
            this.buttonCopy = new Button();
            this.textBox1 = new TextBox();
            this.labelCustomerData = new Label();
            this.labelIdKey = new Label();
            this.labelJavaFix = new Label();
            this.pictureBox1 = new PictureBox();
            this.buttonClose = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelTitle = new Label();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.textBoxIdKey = new TextBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCopy
            // 
            this.buttonCopy.Location = new Point(303, 52);
            this.buttonCopy.Name = cb.auh(93182);
            this.buttonCopy.Size = new Size(90, 45);
            this.buttonCopy.TabIndex = 3;
            this.buttonCopy.Text = cb.auh(86692);
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new EventHandler(this.buttonClose_Click);
            // 
            // textBox1
            // 
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(3, 127);
            this.textBox1.Multiline = true;
            this.textBox1.Name = cb.auh(87312);
            this.textBox1.Size = new Size(402, 117);
            this.textBox1.TabIndex = 2;
            // 
            // labelCustomerData
            // 
            this.labelCustomerData.Dock = DockStyle.Fill;
            this.labelCustomerData.Location = new Point(3, 0);
            this.labelCustomerData.Name = cb.auh(87340);
            this.labelCustomerData.Size = new Size(402, 25);
            this.labelCustomerData.TabIndex = 3;
            this.labelCustomerData.Text = cb.auh(86017);
            this.labelCustomerData.TextAlign = ContentAlignment.MiddleCenter;
            this.labelCustomerData.TextChanged += new EventHandler(this.labelTitle_TextChanged);
            // 
            // labelIdKey
            // 
            this.labelIdKey.Dock = DockStyle.Fill;
            this.labelIdKey.Location = new Point(3, 38);
            this.labelIdKey.Name = cb.auh(87349);
            this.labelIdKey.Size = new Size(402, 25);
            this.labelIdKey.TabIndex = 6;
            this.labelIdKey.Text = cb.auh(86249);
            this.labelIdKey.TextAlign = ContentAlignment.MiddleCenter;
            this.labelIdKey.TextChanged += new EventHandler(this.labelTitle_TextChanged);
            // 
            // labelJavaFix
            // 
            this.labelJavaFix.AutoSize = true;
            this.labelJavaFix.Location = new Point(3, 9);
            this.labelJavaFix.Name = cb.auh(87358);
            this.labelJavaFix.Size = new Size(215, 13);
            this.labelJavaFix.TabIndex = 10;
            this.labelJavaFix.Text = cb.auh(87037);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject(cb.auh(87495))));
            this.pictureBox1.Location = new Point(3, 3);
            this.pictureBox1.Name = cb.auh(87506);
            this.pictureBox1.Size = new Size(112, 106);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(303, 4);
            this.buttonClose.Name = cb.auh(87523);
            this.buttonClose.Size = new Size(90, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = cb.auh(86970);
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonEmailSend_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelTitle, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxIdKey, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelCustomerData, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelIdKey, 0, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = cb.auh(87542);
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(408, 353);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Dock = DockStyle.Fill;
            this.labelTitle.Location = new Point(3, 25);
            this.labelTitle.Name = cb.auh(87428);
            this.labelTitle.Size = new Size(402, 13);
            this.labelTitle.TabIndex = 12;
            this.labelTitle.Text = cb.auh(93840);
            this.labelTitle.TextAlign = ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelJavaFix);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 87);
            this.panel1.Name = cb.auh(87443);
            this.panel1.Size = new Size(402, 34);
            this.panel1.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.buttonCopy);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 250);
            this.panel2.Name = cb.auh(87452);
            this.panel2.Size = new Size(402, 100);
            this.panel2.TabIndex = 11;
            // 
            // textBoxIdKey
            // 
            this.textBoxIdKey.BackColor = SystemColors.Window;
            this.textBoxIdKey.BorderStyle = BorderStyle.None;
            this.textBoxIdKey.Dock = DockStyle.Fill;
            this.textBoxIdKey.Font = new Font(cb.auh(87461), 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxIdKey.Location = new Point(3, 66);
            this.textBoxIdKey.Name = cb.auh(87472);
            this.textBoxIdKey.ReadOnly = true;
            this.textBoxIdKey.Size = new Size(402, 15);
            this.textBoxIdKey.TabIndex = 13;
            this.textBoxIdKey.TabStop = false;
            this.textBoxIdKey.Text = cb.auh(87621);
            this.textBoxIdKey.TextAlign = HorizontalAlignment.Center;
            // 
            // SerialNumberDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(408, 353);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject(cb.auh(87630))));
            this.MaximizeBox = false;
            this.Name = cb.auh(87635);
            this.Text = cb.auh(87648);
            this.Load += new EventHandler(this.MainForm_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
