/*
 * Shows the product's alias in a small dialog; OK stores the edited text on the product, sends it
 * to the device with a write pack, raises an identity message so other views refresh, and closes
 * the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Setting of one scanned DSP-D (the scan list's Setting item): its alias, written to the
    /// device's alias area.
    /// </summary>
    public class FormSetting : Form
    {
        private readonly ProductDspd product;
        private Label labelAlias;
        private TextBox textBoxAlias;
        private Button btnOK;

        public FormSetting(ProductDspd prod)
        {
            InitializeComponent();
            product = prod;
            Text = Resource.Setting + " " + prod.TextTwo;
            labelAlias.Text = Resource.DeviceName;
            btnOK.Text = Resource.OK;
            textBoxAlias.Text = prod.Alias;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // The alias is set on the product before the write call, which is given the product
            // itself.
            product.Alias = textBoxAlias.Text;
            PackDspd.NewPackAlias1(product, OpCode.Writ);
            // The scan list and the workspace show the new name.
            product.MessageEvent?.Invoke(new P2P(MsgSource.Scan), MSG_TYPE.M_PRODUCT_IDENT, new OneValueMessage<ProductBase>(product));
            Close();
        }

        /// <summary>
        /// Enter presses OK through AcceptButton, and the alias box accepts at most 15 characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelAlias = new Label();
            this.textBoxAlias = new TextBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.labelAlias.AutoSize = true;
            this.labelAlias.Location = new Point(12, 15);
            this.labelAlias.Name = "labelAlias";
            this.textBoxAlias.Location = new Point(110, 12);
            this.textBoxAlias.MaxLength = 15;
            this.textBoxAlias.Name = "textBoxAlias";
            this.textBoxAlias.Size = new Size(180, 23);
            this.textBoxAlias.TabIndex = 0;
            this.btnOK.Location = new Point(215, 45);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Click += this.BtnOK_Click;
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(302, 82);
            this.Controls.Add(this.labelAlias);
            this.Controls.Add(this.textBoxAlias);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = PublicVar.Icon_Big;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
