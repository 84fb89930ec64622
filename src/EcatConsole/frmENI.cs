/*
 * Read-only dialog that shows the whole text of the file named through eniFile, reporting any read
 * failure in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EcatConsole
{
    public partial class frmENI : Form
    {
        #region プロパティ
        /// <summary>
        /// Write-only; it must be set before the form is shown, because Load reads it.
        /// </summary>
        private string _eniFile;
        public string eniFile
        {
            set { _eniFile = value; }
        }

        #endregion

        #region コンストラクタ

        public frmENI()
        {
            InitializeComponent();
        }

        #endregion

        #region フォームイベント

        /// <summary>
        /// フォームLoad
        /// </summary>
        private void frmENI_Load(object sender, EventArgs e)
        {
            // ENI読み込み
            try
            {
                textENI.Text = File.ReadAllText(_eniFile);
                textENI.SelectionStart = 0;
            }
            catch (Exception ex)
            {
                // Reached when the path is null, missing or unreadable; the box is left empty.
                textENI.Text = "";
                MessageBox.Show("ENIファイルの読み込みに失敗しました。\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
