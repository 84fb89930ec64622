/*
 * Checks that frmENI shows the file named by eniFile, unchanged, in a read-only text box.
 */
using System.IO;
using Xunit;

namespace EcatConsole.Tests
{
    public class FrmEniTests
    {
        [Fact]
        public void ShowsTheEniFileReadOnly()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<EtherCATConfig>\r\n<Config/>\r\n</EtherCATConfig>");
            // The temporary file is deleted in finally even if an assertion fails.
            try
            {
                using (var form = new frmENI { eniFile = path })
                {
                    form.Show();
                    // The box is found by its control name, textENI.
                    var box = (System.Windows.Forms.TextBox)form.Controls["textENI"];
                    Assert.Equal(File.ReadAllText(path), box.Text);
                    Assert.True(box.ReadOnly);
                    form.Close();
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
