using System;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Sets the password of the preset lock. When a password is set already (currentCrc not 0)
    /// the old one must be typed first; the new one is typed twice and its CRC16 (UTF-8) is
    /// handed to the callback.
    /// </summary>
    public partial class FormPassWord : Form
    {
        private ushort currentCrc;
        private DelSetKey setKey;

        public FormPassWord()
        {
            InitializeComponent();
            this.Icon = PublicVar.Icon_Big;
        }

        public void Set(ushort currentCrc, DelSetKey cb)
        {
            this.currentCrc = currentCrc;
            this.setKey = cb;
            textBoxOld.Text = "";
            textBoxNew.Text = "";
            textBoxAgain.Text = "";
            labelOld.Visible = currentCrc != 0;
            textBoxOld.Visible = currentCrc != 0;
            labelError.Visible = false;
            this.Text = Resource.PasswordSet;
            labelError.Text = Resource.TryAgain;
            btnOK.Text = Resource.Yes;
            btnCancel.Text = Resource.Cancel;
        }

        private static ushort Crc(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return CRC.CRC16_1021(0, bytes, 0, bytes.Length);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            if ((currentCrc != 0 && Crc(textBoxOld.Text) != currentCrc) || textBoxNew.Text != textBoxAgain.Text)
            {
                textBoxOld.Text = "";
                textBoxNew.Text = "";
                textBoxAgain.Text = "";
                labelError.Visible = true;
                return;
            }
            setKey?.Invoke(Crc(textBoxNew.Text));
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
