using System;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Asks for the password of a locked preset. The dialog ends with OK only when the CRC16 of
    /// the typed password (UTF-8) equals pwcrc; a wrong one clears the box and asks again.
    /// </summary>
    public partial class FormPassWordVerify : Form
    {
        private readonly ushort pwcrc;

        public FormPassWordVerify(string prompt, ushort pwcrc)
        {
            InitializeComponent();
            this.pwcrc = pwcrc;
            this.Icon = PublicVar.Icon_Big;
            this.Text = Resource.PresetVerify;
            labelPrompt.Text = prompt;
            labelError.Text = Resource.TryAgain;
            btnOK.Text = Resource.Yes;
            btnCancel.Text = Resource.Cancel;
        }

        private void CheckPassWord()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(textBoxPassWord.Text);
            if (CRC.CRC16_1021(0, bytes, 0, bytes.Length) == pwcrc)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            textBoxPassWord.Text = "";
            labelError.Visible = true;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            CheckPassWord();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
