/*
 * Builds one tab for a part of a device group and embeds the matching group form in it. Create
 * first checks that the group holds the data the part needs, and returns null otherwise. The
 * constructor then adds the tab, picks the title and form type by part, and connects the form's
 * MessageEvent to the MessageProcess of the FormBase that owns the tab control.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
	public class FuncPage
	{
		public TabPageChEQ page;
		public FormBase form;
		public FuncPage(TabControl control, GroupBase group, MsgSource dest)
		{
			page = new TabPageChEQ();
			page.SuspendLayout();
			// The tab is added before anything else, so tabs appear in the order the pages are
			// constructed.
			control.Controls.Add(page);

			page.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			page.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			page.Name = "page";
			page.TabIndex = 10;

			switch (dest)
			{
				case MsgSource.IntEnvPEQ:
					page.Text = Resource.IntputEqualizerUse;
					form = new FormGroupIntEnv(ref group);
					break;
				case MsgSource.IntMidPEQ:
					page.Text = Resource.IntputEqualizer;
					form = new FormGroupIntPut(ref group);
					break;
				case MsgSource.OutPrePEQ:
					page.Text = Resource.OutputEqualizerPre;
					form = new FormGroupOutPre(ref group);
					break;
				case MsgSource.OutPreMRP:
					page.Text = Resource.Morphing;
					form = new FormGroupOutMrp(ref group);
					break;
				case MsgSource.OutPutPEQ:
					page.Text = Resource.OutputEqualizer;
					form = new FormGroupOutPut(ref group);
					break;
				case MsgSource.OutPutDEQ:
					page.Text = Resource.DEQ;
					form = new FormGroupOutDEQ(ref group);
					break;
				case MsgSource.Limit:
					page.Text = Resource.Limiter;
					form = new FormGroupOutLmt(ref group);
					break;
			}
			if (form != null)
			{
				form.Location = new System.Drawing.Point(0, 0);
				// A form can only be placed inside another control once it is no longer top level.
				form.TopLevel = false;
				form.FormBorderStyle = FormBorderStyle.None;			// 必须设置无边框，否则不能添加到page中
				form.Parent = page;
				form.Parent.Controls.Add(form);
				form.Dock = DockStyle.Fill;
				// The tab control's parent must be a FormBase. Messages raised by the embedded
				// form go to that parent, for example FormGroup.
				form.MessageEvent = (control.Parent as FormBase).MessageProcess;
			}
			page.ResumeLayout();
		}

        public static FuncPage Create(TabControl control, GroupBase group, MsgSource dest)
        {
            // Starts enabled; a part is turned off only when the group data it relies on is
            // absent.
            bool en = true;
            switch (dest)  // 判断显示的页卡
            {
                case MsgSource.IntEnvPEQ:
                    if (group.env == null)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.IntMidPEQ:
                    if (group.InA == null)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.OutPrePEQ:
                    if (group.pre == null)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.OutPreMRP:
                    // Morphing needs the pre-output section and a positive CountFM.
                    if (group.pre == null || group.pre.CountFM <= 0)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.OutPutPEQ:
                    if (group.put == null)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.OutPutDEQ:
                    // DEQ needs the output section and a positive CountFtDEQ. The output PEQ and
                    // limiter pages need only the output section.
                    if (group. put == null || group.put.CountFtDEQ <= 0)
                    {
                        en = false;
                    }
                    break;
                case MsgSource.Limit:
                    if (group.put == null)
                    {
                        en = false;
                    }
                    break;
            }
            if (!en)
            {
                return null;
            }
            return new FuncPage(control, group, dest);
        }
    }
}
