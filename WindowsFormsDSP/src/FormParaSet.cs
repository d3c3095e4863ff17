using System;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Parameter window of a preset, opened from the scheme page; it lists the preset's name
    /// fields and is refreshed by ParaUpdata when the product's parameters change.
    /// </summary>
    public partial class FormParaSet : Form
    {
        private ProductDspBase product;

        public FormParaSet(ref ProductDspBase prod)
        {
            InitializeComponent();
            this.Icon = PublicVar.Icon_Big;
            this.Text = Resource.Setting;
            btnClose.Text = Resource.OK;
            product = prod;
            ParaUpdata();
        }

        delegate void CallBackPara();
        public void ParaUpdata()
        {
            if (InvokeRequired)
            {
                Invoke(new CallBackPara(ParaUpdata));
                return;
            }
            listBoxPara.Items.Clear();
            ParaAreaBass para = product.ParaArea;
            if (para == null)
                return;
            listBoxPara.Items.Add(para.name0 ?? "");
            listBoxPara.Items.Add(para.name1 ?? "");
            listBoxPara.Items.Add(para.name2 ?? "");
            listBoxPara.Items.Add(para.name3 ?? "");
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
