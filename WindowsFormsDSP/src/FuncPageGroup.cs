/*
 * Builds a tab page for a named function group. When a channel count is given, it adds a nested
 * tab control with its tabs on the left, one tab per channel starting at CH1. Callers give each
 * group a tab position through SetEnable. SelectIndex brings a channel forward and also selects
 * the group's own tab in the outer control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
	public class FuncPageGroup
	{
		public bool Enable;
		public int Index;				// 优先级
		public TabPageChEQ page;				
		public FormBase form;			// 窗体容器
		/// <summary>
		/// Keeps only the most recently created channel tab; every channel tab is in listPage.
		/// </summary>
		protected TabPageChEQ pageC;			// 通道页
		public SyveTro.TabControlEx1 tabControl;
		public List<TabPage> listPage;
		public List<FormBase> listForm;

		public FuncPageGroup(TabControl control, string name, int cnt)
		{
			page = new TabPageChEQ();
			page.SuspendLayout();
			control.Controls.Add(page);

			page.BackColor = Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			page.ForeColor = Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			page.Location = new System.Drawing.Point(4, 29);
			page.Name = "page";
			page.Size = control.ClientSize;
			page.TabIndex = 10;
			page.Text = name;

			// With cnt at 0 or below, tabControl, listPage and listForm stay null, and the page
			// has no channel tabs.
			if (cnt > 0)
			{
				this.tabControl = new SyveTro.TabControlEx1();
				this.tabControl.SuspendLayout();
				this.listPage = new List<TabPage>();
				this.listForm = new List<FormBase>();

				//设置tabControl 四周有差值用于显示外框。
				this.tabControl.Alignment = TabAlignment.Left;
				this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				this.tabControl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
				this.tabControl.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
				this.tabControl.HeadSelectedBorderColor = System.Drawing.Color.DarkGray;
				this.tabControl.HeadSelectedBackColor = System.Drawing.Color.Green;
				this.tabControl.ItemSize = new System.Drawing.Size(100, 20);
				this.tabControl.Location = new System.Drawing.Point(-2, -4);
				this.tabControl.Multiline = true;
				this.tabControl.Name = "tabControl";
				this.tabControl.SelectedIndex = 0;
				// Placed at (-2, -4) and made 6 by 8 larger than the page, the nested control
				// reaches 4 pixels past the page's right and bottom edges.
				this.tabControl.Size = page.ClientSize + new System.Drawing.Size(6, 8);
				this.tabControl.TabIndex = 4;
				for (int i = 0; i < cnt; i++)
				{
					this.pageC = new TabPageChEQ();
					this.pageC.SuspendLayout();

					this.pageC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
					this.pageC.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
					this.pageC.Location = new System.Drawing.Point(24, 4);
					this.pageC.Name = string.Format("page{0}", i + 1);
					this.pageC.Size = this.tabControl.ClientSize;
					this.pageC.TabIndex = 0;
					// Names are one-based: i = 0 gives page1 and CH1.
					this.pageC.Text = string.Format("CH{0}", i + 1);
					this.tabControl.Controls.Add(this.pageC);
					this.listPage.Add(this.pageC);
					this.pageC.ResumeLayout(false);
				}
				page.Controls.Add(this.tabControl);
				this.tabControl.ResumeLayout(false);
			}
			page.ResumeLayout(false);
		}

		/// <summary>
		/// 根据是否有功能提升优先级
		/// </summary>
		/// <param name="index">tab顺序</param>
		/// <param name="en">是否有功能</param>
		public void SetEnable(ref int index, bool en)
		{
			// Enabled groups take consecutive numbers. With index 2, an enabled group gets Index 2
			// and moves the counter to 3. A disabled group also records 2 but leaves the counter
			// at 2 for the next group.
			this.Enable = en;
			this.Index = index;
			if (en)
			{
				index++;
			}
		}

		public void SelectIndex(int no)
		{
			// no is a zero-based index into listPage, so 0 selects CH1. This needs cnt above 0 at
			// construction and a page that sits in a TabControl.
			this.tabControl.SelectedTab = listPage[no];
            (this.page.Parent as TabControl).SelectedTab = this.page;
        }

		public static FuncPageGroup CreadMorphing(TabControl control, ProductDspBase prod)
		{
			 // Gives a page titled Morphing with no channel tabs.
			 return new FuncPageGroup(control, "Morphing", 0);
		}
	}
}
