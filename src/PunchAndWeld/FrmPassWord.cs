using System;
using System.Windows.Forms;

namespace PunchAndWeld
{
    /// <summary>
    /// Asks for the password. It raises OkBtnClick with the typed text on OK and on Enter and
    /// does not close itself: the caller closes it once the text is right.
    /// </summary>
    public partial class FrmPassWord : Form
    {
        public event Action<string> OkBtnClick;

        public FrmPassWord()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (OkBtnClick != null)
            {
                OkBtnClick(textBox1.Text);
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                button1_Click(sender, e);
            }
        }
    }
}
