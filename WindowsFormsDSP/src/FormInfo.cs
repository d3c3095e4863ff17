/*
 * Shows seven name/value rows about one product in the designer's table. ParaUpdata rebuilds both
 * columns from the product on every call and re-posts itself with BeginInvoke when called from
 * another thread. MessageProcess calls it on language, identity, standby and sleep messages.
 */
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Device information page: name, model, serial number, identity, build and address of the
    /// product, read again on every ParaUpdata (FormDSP.UpStatus calls it with each status poll).
    /// </summary>
    public partial class FormInfo : FormBase
    {
        private delegate void ModifyPara();
        /// <summary>
        /// Read again on each update, so the labels follow the product object's current fields.
        /// </summary>
        private readonly ProductDspBase product;

        public FormInfo(ref ProductDspBase prod)
        {
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            TopLevel = false;
            InitializeComponent();
            product = prod;
            ParaUpdata();
            Show();
        }

        public void ParaUpdata()
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so an off-thread caller returns before the labels
                // change.
                BeginInvoke(new ModifyPara(ParaUpdata));
                return;
            }
            ChangeLanguage();
            BuildString b = product.Build;
            // The order must match the names in ChangeLanguage. An alias that is null or empty
            // falls back to AmpMode, a null ip falls back to io, and a null Build shows an empty
            // row.
            string[] values =
            {
                string.IsNullOrEmpty(product.Alias) ? product.AmpMode : product.Alias,
                product.NameDspAmp,
                product.Sn,
                product.Ident1 + " " + product.Ident2,
                b == null ? "" : string.Format("{0}  {1}  {2}", b.Ver, b.UID, b.No5),
                product.ip ?? product.io,
                product.EntityState.ToString(),
            };
            for (int i = 0; i < values.Length; i++)
            {
                labelValue[i].Text = values[i];
            }
        }
        private void ChangeLanguage()
        {
            string[] names = { Resource.DeviceName, Resource.Device, "SN", "ID", "Build", Resource.DeviceIP, Resource.Status };
            for (int i = 0; i < names.Length; i++)
            {
                labelName[i].Text = names[i];
            }
        }

        /// <summary>
        /// Every other message is ignored; it always returns 0.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                case MSG_TYPE.M_PRODUCT_IDENT:
                case MSG_TYPE.REMOTE_Standby:
                case MSG_TYPE.REMOTE_Sleep:
                    ParaUpdata();
                    break;
                default:
                    break;
            }
            return 0;
        }
    }
}
