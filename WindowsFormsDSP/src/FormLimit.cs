/*
 * Edits one output channel's RMS limiter, peak limiter and damping settings, and the two IIR
 * filters held in FtArryRms that belong to the RMS limiter, with a response curve drawn in pw.
 * Limiter values use eight slots: 0–3 RMS power, attack, hold and release; 4–6 peak voltage, hold
 * and release; 7 damping resistance. Each slot has a fader in listFade and a numeric panel in
 * listUion. Every edit goes through SetLimit or one of the filter setters. These clamp or compare
 * the value, write it into outPara, push it to the product through ProductInterface, and broadcast
 * it on MessageEvent. MessageProcess calls the same setters with EventSource.Msg, so they update
 * the controls but do not broadcast again. TimeIndex holds the selected filter, or -1 when none is
 * selected, and every filter setter acts on it.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
	public class FormLimit : FormBase
	{
		/// <summary>
		/// Used by SetPast to call itself again on the UI thread through Invoke.
		/// </summary>
		private delegate void CallBackArry(EventSource es, object val);

		private delegate void CallBackChangeVaule(int no, Change op);

		/// <summary>
		/// Lets SetIndex, SetEnab, SetCode, SetFreq, SetQSlp and SetGain call themselves again on
		/// the UI thread.
		/// </summary>
		private delegate void DelegateFloat(EventSource es, float val);

		/// <summary>
		/// Lets SetLimit call itself again on the UI thread with its slot number and value.
		/// </summary>
		private delegate void DelegateSetLimit(EventSource es, int no, float value);

		/// <summary>
		/// Used by ParaUpdata to call itself again on the UI thread.
		/// </summary>
		private delegate void ModifyPara();

		private ProductDspBase product;

		private ModePara modePara;

		/// <summary>
		/// This channel's entry in modePara.OutPutPart. Its rmsl, peak, damp and FtArryRms members
		/// may each be null, and ParaUpdata hides the matching group when one is.
		/// </summary>
		private OutPutPara outPara;

		private int chan;

		/// <summary>
		/// Read once in the constructor. DspAlgorithm.CalcAB uses it whenever filter coefficients
		/// are recomputed.
		/// </summary>
		private int sampleRate;

		private ConAreaLimit conLimit;

		/// <summary>
		/// Holds one curve per filter plus their sum, and the drag cursor. ReDraw paints all of it
		/// into pw.
		/// </summary>
		private SumWave sumWave;

		/// <summary>
		/// Fader and panel step for each limiter slot, indexed by slot number 0–7.
		/// </summary>
		private static readonly float[] limitStep = new float[8]
		{
			1f,
			0.001f,
			0.01f,
			0.001f,
			1f,
			0.001f,
			0.001f,
			0.1f
		};

		/// <summary>
		/// The eight limiter faders. A fader's Code equals its index, so FaderChangeVaule passes it
		/// straight to SetLimit as the slot number.
		/// </summary>
		private readonly List<PictureBoxFader> listFade = new List<PictureBoxFader>();

		/// <summary>
		/// The eight limiter numeric panels. The constructor gives them codes 401–404 and 411–414,
		/// and ChangeObj maps those codes back to slots 0–7.
		/// </summary>
		private readonly List<PanelBtnUion> listUion = new List<PanelBtnUion>();

		/// <summary>
		/// Stored RMS power divided by this gives the shown power. It is 1, or 0.25 when the
		/// channel is BTL (see UpOutMode). Example: stored 100 with 0.25 shows 400, and entering
		/// 400 stores 100.
		/// </summary>
		private float Rms_Av = 1f;

		/// <summary>
		/// Same scaling for the peak voltage: 1, or 0.5 in BTL. A stored 40 then shows as 80.
		/// </summary>
		private float PeakAv = 1f;

		/// <summary>
		/// Index of the selected filter in FtArryRms, or -1 for none. CloseFilter changes it for a
		/// moment while it disables filters.
		/// </summary>
		private int TimeIndex = -1;

		/// <summary>
		/// GetLimit fills this with the selected filter type's allowed ranges. Contr_Move passes it
		/// to the cursor drag so a dragged value stays inside them.
		/// </summary>
		private FilterLimit ftLimit = new FilterLimit();

		private IContainer components;

		private GroupBoxEx groupBoxRmsl;

		private GroupBoxEx groupBoxPeak;

		private GroupBoxEx groupBoxDamp;

		private GroupBoxEx groupBoxFilt;

		private ButtonCheck btnRmsl;

		private ButtonCheck btnFreq;

		private ButtonCheck btnPeak;

		private ButtonCheck btnDamp;

		private Label lRmsRele;

		private Label lRmsHold;

		private Label lRmsAttk;

		private Label lRmsThre;

		private Label lPeakRele;

		private Label lPeakThre;

		private Label lPeakHold;

		private Label lDamp;

		private PictureBoxFilter pw;

		private ListBox listBox_code;

		private TextBoxValue textBoxAddess;

		private TextBoxValue textBoxValue;

		private GroupBoxEx groupBoxDel;

		private ButtonCheck btn_enable;

		private Button btnFIRImpt;

		private Button btnFIRExpt;

		private Label labelQVal;

		private Label labelGain;

		private Label labelSlop;

		private Label labelType;

		private Label labelFreq;

		private PanelBtnUion panelQSlp;

		private PanelBtnUion panelGain;

		private PanelBtnUion panelFreq;

		private Button btn_fcode;

		private PanelFilter panelFilter;

		private ButtonCheck buttonCheck3;

		private ButtonCheck buttonCheck2;

		private ButtonCheck buttonCheck1;

		/// <summary>
		/// The order matters. InitializeComponent must create the controls before they are wired,
		/// then the generated faders and panels are added, and ParaUpdata fills them before the
		/// form is shown.
		/// </summary>
		public FormLimit(ref ProductDspBase prod, int ch)
		{
			base.Location = new Point(0, 0);
			base.Dock = DockStyle.Fill;
			base.TopLevel = false;
			InitializeComponent();
			product = prod;
			chan = ch;
			sampleRate = product.SampleRate;
			ParaAreaBass paraArea = product.ParaArea;
			modePara = ((paraArea != null) ? paraArea.modePara : null);
			outPara = modePara.OutPutPart[ch];
			btnRmsl.Click += ButtonRms_Click;
			btnFreq.Click += ButtonRmsFilter_Click;
			btnPeak.Click += ButtonPeak_Click;
			btnDamp.Click += ButtonDamp_Click;
			// The raw address/value boxes are shown only for ProductDspd with device info on.
			// TboxVaule_KeyDown depends on this because it casts product to ProductDspd.
			if (prod is ProductDspd && PublicVar.EnDevInfo)
			{
				textBoxAddess.Visible = true;
				textBoxValue.Visible = true;
				textBoxAddess.Left -= 50;
				textBoxValue.Left -= 50;
				textBoxAddess.Top -= 10;
				textBoxValue.Top -= 10;
			}
			// Creates the eight slots. Slots 0–3 go in the RMS group at x = 25, 145, 265 and 385.
			// Slots 4–6 go in the peak group at x = 25, 145 and 265. Slot 7 goes in the damp group
			// at x = 25. Each panel sits 20 pixels left of its fader, at y 238.
			for (int i = 0; i < 8; i++)
			{
				PictureBoxFader pictureBoxFader = new PictureBoxFader();
				pictureBoxFader.Size = new Size(80, 152);
				pictureBoxFader.Code = i;
				// Removing the handler first means the handler is attached once, even if this code
				// runs again on the same fader.
				pictureBoxFader.ValueChange -= FaderChangeVaule;
				pictureBoxFader.ValueChange += FaderChangeVaule;
				int num;
				if (i < 4)
				{
					num = 25 + i * 120;
					groupBoxRmsl.Controls.Add(pictureBoxFader);
				}
				else if (i < 7)
				{
					num = 25 + (i - 4) * 120;
					groupBoxPeak.Controls.Add(pictureBoxFader);
				}
				else
				{
					num = 25;
					groupBoxDamp.Controls.Add(pictureBoxFader);
				}
				pictureBoxFader.Location = new Point(num, 78);
				listFade.Add(pictureBoxFader);
				pictureBoxFader.Refresh();
				PanelBtnUion panelBtnUion = new PanelBtnUion();
				// Panel x for each slot: 5 + i*120 for the RMS group, 5 + (i-4)*120 for the peak
				// group, and 11 for the single damp panel.
				num = ((i < 4) ? (5 + i * 120) : ((i >= 7) ? 11 : (5 + (i - 4) * 120)));
				panelBtnUion.Location = new Point(num, 238);
				// Adds ChangeObj to any handlers already on the panel, so typed values reach
				// SetLimit with EventSource.First_.
				panelBtnUion.ValueChange = (UionValueChange)Delegate.Combine(panelBtnUion.ValueChange, new UionValueChange(ChangeObj));
				if (i < 4)
				{
					groupBoxRmsl.Controls.Add(panelBtnUion);
				}
				else if (i < 7)
				{
					groupBoxPeak.Controls.Add(panelBtnUion);
				}
				else
				{
					groupBoxDamp.Controls.Add(panelBtnUion);
				}
				listUion.Add(panelBtnUion);
				panelBtnUion.Refresh();
			}
			// The second argument is the code that ChangeObj switches on. The format string and
			// unit suffix set how the value is shown, for example "{0:0.###}{1}" with "S" turns
			// 0.025 into 0.025S.
			listUion[0].SetTabIndex(100, 401, "{0}{1}", "W");
			listUion[1].SetTabIndex(101, 402, "{0:0.###}{1}", "S");
			listUion[2].SetTabIndex(102, 403, "{0:0.###}{1}", "S");
			listUion[3].SetTabIndex(103, 404, "{0:0.###}{1}", "S");
			listUion[4].SetTabIndex(104, 411, "{0}{1}", "V");
			listUion[5].SetTabIndex(105, 412, "{0:0.###}{1}", "S");
			listUion[6].SetTabIndex(106, 413, "{0:0.###}{1}", "S");
			listUion[7].SetTabIndex(107, 414, "{0:0.#}{1}", "Ω");
			pw.MouseDown += Contr_MouseDown;
			pw.MouseMove += Contr_MouseMove;
			pw.MouseUp += Contr_MouseUp;
			// Sizes the curve area to the filter group, with 5 pixels on each side and 95 pixels
			// left at the bottom for the filter buttons and detail controls.
			pw.Set(new Point(5, 10), new Size(groupBoxFilt.Size.Width - 10, groupBoxFilt.Height - 85 - 10));
			if (sumWave == null)
			{
				sumWave = new SumWave();
			}
			sumWave.Set(2, 1, chan, pw);
			sumWave.EnSum = true;
			sumWave.EnPolygon = true;
			PanelBtnUion panelBtnUion2 = panelFreq;
			panelBtnUion2.ValueChange = (UionValueChange)Delegate.Combine(panelBtnUion2.ValueChange, new UionValueChange(ChangeObj));
			PanelBtnUion panelBtnUion3 = panelQSlp;
			panelBtnUion3.ValueChange = (UionValueChange)Delegate.Combine(panelBtnUion3.ValueChange, new UionValueChange(ChangeObj));
			PanelBtnUion panelBtnUion4 = panelGain;
			panelBtnUion4.ValueChange = (UionValueChange)Delegate.Combine(panelBtnUion4.ValueChange, new UionValueChange(ChangeObj));
			panelFreq.StepType = 1;
			// Filter detail panels use codes 200–202. ChangeObj sends them to SetFreq, SetQSlp and
			// SetGain.
			panelFreq.SetTabIndex(300, 200, "{0}");
			panelQSlp.SetTabIndex(301, 201, "{0}");
			panelGain.SetTabIndex(302, 202, "{0}");
			ParaUpdata();
			Show();
		}

		/// <summary>
		/// Rebuilds every control from outPara and product.limits[chan]. Call it after the
		/// parameters change as a whole. It marshals itself onto the UI thread.
		/// </summary>
		public void ParaUpdata()
		{
			if (InvokeRequired)
			{
				ModifyPara method = ParaUpdata;
				base.Invoke(method);
				return;
			}
			if (product is ProductDspd productDspd)
			{
				// For ProductDspd, re-reads the channel entry so later code uses the object the
				// product holds now.
				outPara = productDspd.paraArea.modePara.OutPutPart[chan];
			}
			// The curve's left axis is set to ±3 here, replacing the ±15 set at design time.
			pw.YLMax = 3f;
			pw.YLMin = -3f;
			// With no RMS limiter the filter group is hidden as well, because its filters belong
			// to that limiter.
			if (outPara.rmsl == null)
			{
				groupBoxRmsl.Hide();
				groupBoxFilt.Hide();
			}
			else
			{
				LimiterRms rmsl = outPara.rmsl;
				ChannelLimit limit = product.limits[chan];
				btnRmsl.Checked = (rmsl.enable == 1);
				// Each panel and fader takes its range from this channel's limits, so different
				// channels may allow different values.
				listUion[0].SetMaxMin(limit.MaxRmslPowr, limit.MinRmslPowr, limitStep[0]);
				listUion[1].SetMaxMin(limit.MaxRmslAttc, limit.MinRmslAttc, limitStep[1]);
				listUion[2].SetMaxMin(limit.MaxRmslHold, limit.MinRmslHold, limitStep[2]);
				listUion[3].SetMaxMin(limit.MaxRmslRele, limit.MinRmslRele, limitStep[3]);
				listFade[0].SetMaxMin(limit.MaxRmslPowr, limit.MinRmslPowr, limitStep[0], limit.MaxRmslPowr + "W", limit.MinRmslPowr + "W");
				// The minimum label is shown in milliseconds. A minimum of 0.005 becomes 5mS,
				// while the maximum keeps seconds.
				listFade[1].SetMaxMin(limit.MaxRmslAttc, limit.MinRmslAttc, limitStep[1], limit.MaxRmslAttc + "S", limit.MinRmslAttc * 1000f + "mS");
				listFade[2].SetMaxMin(limit.MaxRmslHold, limit.MinRmslHold, limitStep[2], limit.MaxRmslHold + "S", limit.MinRmslHold * 1000f + "mS");
				listFade[3].SetMaxMin(limit.MaxRmslRele, limit.MinRmslRele, limitStep[3], limit.MaxRmslRele + "S", limit.MinRmslRele * 1000f + "mS");
				// Shown power is the stored power divided by Rms_Av. The shared assignment keeps
				// the fader and panel equal.
				listUion[0].Value = (listFade[0].Value = rmsl.powr / Rms_Av);
				listUion[1].Value = (listFade[1].Value = rmsl.atck);
				listUion[2].Value = (listFade[2].Value = rmsl.hold);
				listUion[3].Value = (listFade[3].Value = rmsl.rels);
				listFade[0].ReDraw();
				listFade[1].ReDraw();
				listFade[2].ReDraw();
				listFade[3].ReDraw();
				if (outPara.FtArryRms == null)
				{
					btnFreq.Hide();
					groupBoxFilt.Hide();
				}
				else
				{
					btnFreq.Show();
					// The filter button can be used only while the RMS limiter is on. It shows as
					// checked if either of the two filters is enabled.
					btnFreq.Enabled = (outPara.rmsl.enable == 1);
					btnFreq.Checked = (outPara.FtArryRms[0].enable == 1 || outPara.FtArryRms[1].enable == 1);
					// From here on FtArryRms is read at indexes 0 and 1, so it needs at least two
					// entries.
					GroupBoxFilterBuilding();
					if (btnFreq.Checked)
					{
						GroupBoxFilterFirstShow();
					}
					else
					{
						groupBoxFilt.Hide();
					}
				}
			}
			if (outPara.peak == null)
			{
				groupBoxPeak.Hide();
			}
			else
			{
				LimiterPeak peak = outPara.peak;
				ChannelLimit limit2 = product.limits[chan];
				btnPeak.Checked = (peak.enable == 1);
				listUion[4].SetMaxMin(limit2.MaxPeakVolt, limit2.MinPeakVolt, limitStep[4]);
				listUion[5].SetMaxMin(limit2.MaxPeakHold, limit2.MinPeakHold, limitStep[5]);
				listUion[6].SetMaxMin(limit2.MaxPeakRele, limit2.MinPeakRele, limitStep[6]);
				listFade[4].SetMaxMin(limit2.MaxPeakVolt, limit2.MinPeakVolt, limitStep[4], limit2.MaxPeakVolt + "V", limit2.MinPeakVolt + "V");
				listFade[5].SetMaxMin(limit2.MaxPeakHold, limit2.MinPeakHold, limitStep[5], limit2.MaxPeakHold + "S", limit2.MinPeakHold * 1000f + "mS");
				listFade[6].SetMaxMin(limit2.MaxPeakRele, limit2.MinPeakRele, limitStep[6], limit2.MaxPeakRele + "S", limit2.MinPeakRele * 1000f + "mS");
				listUion[4].Value = (listFade[4].Value = peak.volt / PeakAv);
				listUion[5].Value = (listFade[5].Value = peak.hold);
				listUion[6].Value = (listFade[6].Value = peak.rels);
				listFade[4].ReDraw();
				listFade[5].ReDraw();
				listFade[6].ReDraw();
			}
			if (outPara.damp == null)
			{
				groupBoxDamp.Hide();
			}
			else
			{
				btnDamp.Checked = (outPara.damp.enable == 1);
				ChannelLimit limit3 = product.limits[chan];
				listUion[7].SetMaxMin(limit3.MaxDampRes, limit3.MinDampRes, limitStep[7]);
				listFade[7].SetMaxMin(limit3.MaxDampRes, limit3.MinDampRes, limitStep[7], limit3.MaxDampRes + "Ω", limit3.MinDampRes + "Ω");
				listUion[7].Value = (listFade[7].Value = outPara.damp.rstc);
				listFade[7].ReDraw();
			}
			ChangeLanguage();
		}

		/// <summary>
		/// Call after the channel's BTL setting changes. It resets both scale factors and then
		/// refreshes only the power and voltage slots, the only two that use them. It reads rmsl
		/// and peak without null checks.
		/// </summary>
		public void UpOutMode()
		{
			LimiterRms rmsl = outPara.rmsl;
			LimiterPeak peak = outPara.peak;
			ChannelLimit limit = product.limits[chan];
			// Example: with BTL on, a stored power of 50 now shows as 200 and a stored voltage of
			// 30 shows as 60.
			Rms_Av = ((limit.BTL == 0) ? 1f : 0.25f);
			PeakAv = ((limit.BTL == 0) ? 1f : 0.5f);
			listUion[0].SetMaxMin(limit.MaxRmslPowr, limit.MinRmslPowr, limitStep[0]);
			listUion[4].SetMaxMin(limit.MaxPeakVolt, limit.MinPeakVolt, limitStep[4]);
			listFade[0].SetMaxMin(limit.MaxRmslPowr, limit.MinRmslPowr, limitStep[0], limit.MaxRmslPowr + "W", limit.MinRmslPowr + "W");
			listFade[4].SetMaxMin(limit.MaxPeakVolt, limit.MinPeakVolt, limitStep[4], limit.MaxPeakVolt + "V", limit.MinPeakVolt + "V");
			listUion[0].Value = (listFade[0].Value = rmsl.powr / Rms_Av);
			listUion[4].Value = (listFade[4].Value = peak.volt / PeakAv);
			listFade[0].ReDraw();
			listFade[4].ReDraw();
		}

		/// <summary>
		/// Hides each group whose section is locked for this channel. Groups whose part is null are
		/// not touched, so they stay as ParaUpdata left them.
		/// </summary>
		public void UpLock()
		{
			ParaAreaBass paraArea = product.ParaArea;
			Locked locked = ((paraArea != null) ? paraArea.locked : null);
			if (outPara.rmsl != null)
			{
				groupBoxRmsl.Visible = !locked.GetRmsl(chan);
			}
			// The filter group follows the RMS lock, but only when the filter button is checked.
			// Otherwise it stays hidden.
			if (outPara.FtArryRms != null && btnFreq.Checked)
			{
				groupBoxFilt.Visible = !locked.GetRmsl(chan);
			}
			if (outPara.peak != null)
			{
				groupBoxPeak.Visible = !locked.GetPeak(chan);
			}
			if (outPara.damp != null)
			{
				groupBoxDamp.Visible = !locked.GetDamp(chan);
			}
		}

		/// <summary>
		/// Sets the caption text for the current language. Each ButtonCheck gets a pair of
		/// captions, index 0 for off and index 1 for on.
		/// </summary>
		private void ChangeLanguage()
		{
			string text = "Power vs V @ 8Ω";
			btnRmsl.TextArray = new string[2]
			{
				text + " " + Resource.Disable,
				text + " " + Resource.Enabled
			};
			btnFreq.TextArray = new string[2]
			{
				Resource.LimiterFilter + " " + Resource.Disable,
				Resource.LimiterFilter + " " + Resource.Enabled
			};
			// Checked is set to itself after TextArray changes, for each toggle button here.
			btnRmsl.Checked = btnRmsl.Checked;
			btnFreq.Checked = btnFreq.Checked;
			lRmsThre.Text = Resource.Threshold;
			lRmsAttk.Text = Resource.TimeAttack;
			lRmsHold.Text = Resource.TimeHold;
			lRmsRele.Text = Resource.TimeRele;
			btnPeak.TextArray = new string[2]
			{
				Resource.LimiterPeak + " " + Resource.Disable,
				Resource.LimiterPeak + " " + Resource.Enabled
			};
			btnPeak.Checked = btnPeak.Checked;
			lPeakThre.Text = Resource.Threshold;
			lPeakHold.Text = Resource.TimeHold;
			lPeakRele.Text = Resource.TimeRele;
			btnDamp.TextArray = new string[2]
			{
				Resource.Damp + " " + Resource.Disable,
				Resource.Damp + " " + Resource.Enabled
			};
			btnDamp.Checked = btnDamp.Checked;
			lDamp.Text = Resource.Impedance;
			btn_enable.TextArray = new string[2]
			{
				Resource.Disable,
				Resource.Enabled
			};
			btn_enable.Checked = btn_enable.Checked;
			btnFIRExpt.Text = "FIR " + Resource.OpExport;
			btnFIRImpt.Text = "FIR " + Resource.OpImport;
			labelType.Text = Resource.Type;
			labelFreq.Text = Resource.Frequency + " Hz";
			labelGain.Text = Resource.Gain + " dB";
			labelQVal.Text = Resource.QValue;
			labelSlop.Text = Resource.Slope;
			// Centres each caption over its control. Subtraction binds tighter than >>, so a
			// 110-pixel button with a 32-pixel label gives Left = button.Left + 39.
			labelType.Left = btn_fcode.Left + (btn_fcode.Width - labelType.Width >> 1);
			labelFreq.Left = panelFreq.Left + (panelFreq.Width - labelFreq.Width >> 1);
			labelGain.Left = panelGain.Left + (panelGain.Width - labelGain.Width >> 1);
			labelQVal.Left = panelQSlp.Left + (panelQSlp.Width - labelQVal.Width >> 1);
			labelSlop.Left = panelQSlp.Left + (panelQSlp.Width - labelSlop.Width >> 1);
		}

		/// <summary>
		/// Handles incoming messages by calling the setters with EventSource.Msg, so the change
		/// shows in the controls but is not broadcast again. Every branch returns 0.
		/// </summary>
		public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
		{
			switch (cmd)
			{
			case MSG_TYPE.PAST:
				// A message that is not a OneValueMessage makes the cast throw. The exception is
				// caught and ignored.
				try
				{
					SetPast(EventSource.Msg, ((OneValueMessage<object>)(object)msg).value);
					return 0;
				}
				catch
				{
					return 0;
				}
			case MSG_TYPE.UPDATAUI:
				ParaUpdata();
				break;
			case MSG_TYPE.Language:
				ChangeLanguage();
				break;
			case MSG_TYPE.PEQ_INDE:
				if (msg is TwoValueMessage<int, float> twoValueMessage2)
				{
					// The index comes as a float and is cut to an int. It is ignored when there
					// are no filters, when it is out of range, or when that filter is already
					// selected.
					int num = (int)twoValueMessage2.value2;
					if (outPara.CountFtRms != 0 && num < outPara.CountFtRms && num != TimeIndex)
					{
						SetIndex(EventSource.Msg, num);
					}
				}
				break;
			case MSG_TYPE.PEQ_FTEN:
			case MSG_TYPE.PEQ_FTCO:
			case MSG_TYPE.PEQ_FTF0:
			case MSG_TYPE.PEQ_FTQS:
			case MSG_TYPE.PEQ_FTGA:
				if (msg is ThreeValueMessage<int, int, float> threeValueMessage2)
				{
					// value2 is the filter index. The filter is selected first, because the
					// setters below act on TimeIndex.
					int value = threeValueMessage2.value2;
					if (threeValueMessage2.value2 < outPara.CountFtRms)
					{
						if (value != TimeIndex)
						{
							SetIndex(EventSource.Msg, value);
						}
						if (cmd == MSG_TYPE.PEQ_FTEN)
						{
							SetEnab(EventSource.Msg, threeValueMessage2.value3);
						}
						if (cmd == MSG_TYPE.PEQ_FTCO)
						{
							SetCode(EventSource.Msg, threeValueMessage2.value3);
						}
						if (cmd == MSG_TYPE.PEQ_FTF0)
						{
							SetFreq(EventSource.Msg, threeValueMessage2.value3);
						}
						if (cmd == MSG_TYPE.PEQ_FTQS)
						{
							SetQSlp(EventSource.Msg, threeValueMessage2.value3);
						}
						if (cmd == MSG_TYPE.PEQ_FTGA)
						{
							SetGain(EventSource.Msg, threeValueMessage2.value3);
						}
					}
				}
				break;
			case MSG_TYPE.LMT_PARA:
				if (msg is ThreeValueMessage<int, int, float> threeValueMessage)
				{
					// value2 is the slot number (-4 to 7) and value3 the value, as SetLimit
					// broadcasts them.
					SetLimit(EventSource.Msg, threeValueMessage.value2, threeValueMessage.value3);
				}
				break;
			}
			return 0;
		}

		/// <summary>
		/// Applies one change to a limiter slot. Negative slots are switches: -1 RMS on/off, -2 the
		/// filter section, -3 peak on/off, -4 damping on/off. Slots 0–7 are clamped values. Where
		/// the change came from decides which controls get updated and whether it is broadcast.
		/// </summary>
		private void SetLimit(EventSource es, int no, float val)
		{
			if (InvokeRequired)
			{
				DelegateSetLimit method = SetLimit;
				Invoke(method, es, no, val);
				return;
			}
			LimiterPeak peak = outPara.peak;
			LimiterRms rmsl = outPara.rmsl;
			Damp damp = outPara.damp;
			ChannelLimit channelLimit = product.limits[chan];
			float num = 0f;
			switch (no)
			{
			case -4:
				if (damp == null)
				{
					return;
				}
				damp.enable = (byte)val;
				// A button click has already toggled the button itself, so the button is set here
				// only for messages.
				if (es == EventSource.Msg)
				{
					btnDamp.Checked = (val != 0f);
				}
				((ProductInterface)product).UpdataDamp(EffectBuilding.Envir, chan);
				break;
			case -3:
				if (peak == null)
				{
					return;
				}
				peak.enable = (byte)val;
				if (es == EventSource.Msg)
				{
					btnPeak.Checked = (val != 0f);
				}
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
				break;
			case -2:
				// Turning the filter section off, or having no filters at all, also disables both
				// filters on the device through CloseFilter.
				if (val == 0f || outPara.CountFtRms == 0)
				{
					groupBoxFilt.Hide();
					CloseFilter();
				}
				else
				{
					GroupBoxFilterFirstShow();
				}
				break;
			case -1:
				if (rmsl == null)
				{
					return;
				}
				rmsl.enable = (byte)val;
				if (es == EventSource.Msg)
				{
					btnRmsl.Checked = (val != 0f);
				}
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
				// Switching the RMS limiter either way unchecks the filter button. Switching it
				// off also hides the filter group and disables both filters.
				if (outPara.FtArryRms != null)
				{
					btnFreq.Enabled = (val != 0f);
					btnFreq.Checked = false;
					if (val == 0f)
					{
						groupBoxFilt.Hide();
					}
					if (val == 0f)
					{
						CloseFilter();
					}
				}
				break;
			case 0:
				if (rmsl == null)
				{
					return;
				}
				// Clamp to the channel range. With MaxRmslPowr 1000, a value of 1200 becomes 1000,
				// and a value below the minimum becomes the minimum.
				num = ((val > channelLimit.MaxRmslPowr) ? channelLimit.MaxRmslPowr : val);
				num = ((num < channelLimit.MinRmslPowr) ? channelLimit.MinRmslPowr : num);
				// The compare is done on the scaled stored value. If nothing changes the method
				// returns before it pushes to the product or broadcasts.
				if (rmsl.powr == num * Rms_Av)
				{
					return;
				}
				rmsl.powr = num * Rms_Av;
				break;
			case 1:
				if (rmsl == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxRmslAttc) ? channelLimit.MaxRmslAttc : val);
				num = ((num < channelLimit.MinRmslAttc) ? channelLimit.MinRmslAttc : num);
				if (rmsl.atck == num)
				{
					return;
				}
				rmsl.atck = num;
				break;
			case 2:
				if (rmsl == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxRmslHold) ? channelLimit.MaxRmslHold : val);
				num = ((num < channelLimit.MinRmslHold) ? channelLimit.MinRmslHold : num);
				if (rmsl.hold == num)
				{
					return;
				}
				rmsl.hold = num;
				break;
			case 3:
				if (rmsl == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxRmslRele) ? channelLimit.MaxRmslRele : val);
				num = ((num < channelLimit.MinRmslRele) ? channelLimit.MinRmslRele : num);
				if (rmsl.rels == num)
				{
					return;
				}
				rmsl.rels = num;
				break;
			case 4:
				if (peak == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxPeakVolt) ? channelLimit.MaxPeakVolt : val);
				num = ((num < channelLimit.MinPeakVolt) ? channelLimit.MinPeakVolt : num);
				if (peak.volt == num * PeakAv)
				{
					return;
				}
				peak.volt = num * PeakAv;
				break;
			case 5:
				if (peak == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxPeakHold) ? channelLimit.MaxPeakHold : val);
				num = ((num < channelLimit.MinPeakHold) ? channelLimit.MinPeakHold : num);
				if (peak.hold == num)
				{
					return;
				}
				peak.hold = num;
				break;
			case 6:
				if (peak == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxPeakRele) ? channelLimit.MaxPeakRele : val);
				num = ((num < channelLimit.MinPeakRele) ? channelLimit.MinPeakRele : num);
				if (peak.rels == num)
				{
					return;
				}
				peak.rels = num;
				break;
			case 7:
				if (damp == null)
				{
					return;
				}
				num = ((val > channelLimit.MaxDampRes) ? channelLimit.MaxDampRes : val);
				num = ((num < channelLimit.MinDampRes) ? channelLimit.MinDampRes : num);
				if (damp.rstc == num)
				{
					return;
				}
				damp.rstc = num;
				break;
			}
			if (no == -2 && es == EventSource.Msg)
			{
				btnFreq.Checked = (val != 0f);
			}
			// First_ comes from a panel, so only the fader is updated. Second comes from a fader,
			// so only the panel is updated. Msg updates both, and the control that raised the
			// change is never written back.
			if (no >= 0 && no <= 7)
			{
				if (es == EventSource.Msg || es == EventSource.First_)
				{
					listFade[no].Value = num;
				}
				if (es == EventSource.Msg || es == EventSource.Second)
				{
					listUion[no].Value = num;
				}
			}
			if (no >= 0 && no <= 3)
			{
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
			}
			if (no >= 4 && no <= 6)
			{
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
			}
			if (no == 7)
			{
				((ProductInterface)product).UpdataDamp(EffectBuilding.Envir, chan);
			}
			// The broadcast carries the val that came in, not the clamped num.
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				ThreeValueMessage<int, int, float> param = new ThreeValueMessage<int, int, float>(chan, no, val);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.LMT_PARA, param, null, null);
			}
		}

		/// <summary>
		/// Selects a filter. GetLimit runs first so the detail panels get the ranges for that
		/// filter type before ChangeDel loads the values. GetLimit indexes FtArryRms directly, so
		/// val must be a valid filter index.
		/// </summary>
		private void SetIndex(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetIndex;
				Invoke(method, es, val);
				return;
			}
			TimeIndex = (int)val;
			panelFilter.FocusBtn((int)val);
			GetLimit();
			ChangeDel();
			ChangeCur();
			ReDraw();
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				TwoValueMessage<int, float> param = new TwoValueMessage<int, float>(chan, TimeIndex);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_INDE, param, null, null);
			}
		}

		/// <summary>
		/// Only the low bit of val is kept: 1 and 3 enable the filter, 0 and 2 disable it. GetCurve
		/// then recomputes the curve and pushes the filter to the product.
		/// </summary>
		private void SetEnab(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetEnab;
				Invoke(method, es, val);
				return;
			}
			if (TimeIndex < 0 || TimeIndex >= outPara.FtArryRms.Length)
			{
				return;
			}
			outPara.FtArryRms[TimeIndex].enable = (byte)((int)val & 1);
			ChangeDel();
			GetCurve();
			ReDraw();
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				ThreeValueMessage<int, int, float> param = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTEN, param, null, null);
			}
		}

		/// <summary>
		/// After the type changes, GetLimit reloads the ranges, because they depend on the filter
		/// code.
		/// </summary>
		private void SetCode(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetCode;
				Invoke(method, es, val);
				return;
			}
			if (TimeIndex < 0)
			{
				return;
			}
			if (TimeIndex >= outPara.CountFtRms)
			{
				return;
			}
			// The float is cut to the ushort filter code, for example 12.0 becomes 12.
			outPara.FtArryRms[TimeIndex].code = (ushort)val;
			ChangeDel();
			GetLimit();
			GetCurve();
			ReDraw();
			if (es != EventSource.Msg)
			{
				int value = TimeIndex;
				MessageEvent?.BeginInvoke(new P2P(MsgSource.Limit), MSG_TYPE.PEQ_FTCO, new ThreeValueMessage<int, int, float>(chan, value, val), null, null);
			}
		}

		private void SetFreq(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetFreq;
				Invoke(method, es, val);
				return;
			}
			if (TimeIndex < 0 || TimeIndex >= outPara.FtArryRms.Length)
			{
				return;
			}
			// Frequency, Q/slope and gain changes are not clamped here. A value equal to the
			// current one returns early, with no redraw and no broadcast.
			FilterIIR filterIIR = outPara.FtArryRms[TimeIndex];
			if (filterIIR.f0 == val)
			{
				return;
			}
			filterIIR.f0 = val;
			GetCurve();
			ReDraw();
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				ThreeValueMessage<int, int, float> param = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTF0, param, null, null);
			}
		}

		private void SetQSlp(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetQSlp;
				Invoke(method, es, val);
				return;
			}
			if (TimeIndex < 0 || TimeIndex >= outPara.FtArryRms.Length)
			{
				return;
			}
			FilterIIR filterIIR = outPara.FtArryRms[TimeIndex];
			if (filterIIR.SlopeOrQ == val)
			{
				return;
			}
			filterIIR.SlopeOrQ = val;
			GetCurve();
			ReDraw();
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				ThreeValueMessage<int, int, float> param = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTQS, param, null, null);
			}
		}

		private void SetGain(EventSource es, float val)
		{
			if (InvokeRequired)
			{
				DelegateFloat method = SetGain;
				Invoke(method, es, val);
				return;
			}
			if (TimeIndex < 0 || TimeIndex >= outPara.FtArryRms.Length)
			{
				return;
			}
			FilterIIR filterIIR = outPara.FtArryRms[TimeIndex];
			if (filterIIR.gain == val)
			{
				return;
			}
			filterIIR.gain = val;
			GetCurve();
			ReDraw();
			if (es != EventSource.Msg)
			{
				P2P p = new P2P(MsgSource.Limit);
				ThreeValueMessage<int, int, float> param = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTGA, param, null, null);
			}
		}

		/// <summary>
		/// Applies a whole pasted channel block. Only an object of exactly the same runtime type as
		/// outPara is accepted.
		/// </summary>
		private void SetPast(EventSource es, object val)
		{
			if (InvokeRequired)
			{
				CallBackArry method = SetPast;
				Invoke(method, es, val);
			}
			else if (val != null && val.GetType() == outPara.GetType())
			{
				// SetLimitAndDamp returns two text messages. They are joined and shown to the user
				// if either one is not empty.
				outPara.SetLimitAndDamp(val as OutPutPara, out string str, out string str2);
				str2 = str + str2;
				if (!string.IsNullOrEmpty(str2))
				{
					MessageBox.Show(str2);
				}
				ParaUpdata();
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
				((ProductInterface)product).UpdataDamp(EffectBuilding.Envir, chan);
				// The two filters are pushed only when the channel has filters, and only at
				// indexes 0 and 1.
				if (outPara.CountFtRms != 0)
				{
					((ProductInterface)product).UpdataFilter(DestGrop.Limitr, EffectBuilding.Envir, chan, 0);
					((ProductInterface)product).UpdataFilter(DestGrop.Limitr, EffectBuilding.Envir, chan, 1);
				}
			}
		}

		/// <summary>
		/// Turns panel codes into setter calls. Codes 401–404 map to slots 0–3, 411–414 to slots
		/// 4–7, and 200–202 to the selected filter's frequency, Q/slope and gain. Other codes do
		/// nothing.
		/// </summary>
		private void ChangeObj(int code, float value)
		{
			switch (code)
			{
			case 401:
				SetLimit(EventSource.First_, 0, value);
				break;
			case 402:
				SetLimit(EventSource.First_, 1, value);
				break;
			case 403:
				SetLimit(EventSource.First_, 2, value);
				break;
			case 404:
				SetLimit(EventSource.First_, 3, value);
				break;
			case 411:
				SetLimit(EventSource.First_, 4, value);
				break;
			case 412:
				SetLimit(EventSource.First_, 5, value);
				break;
			case 413:
				SetLimit(EventSource.First_, 6, value);
				break;
			case 414:
				SetLimit(EventSource.First_, 7, value);
				break;
			case 200:
				SetFreq(EventSource.First_, value);
				break;
			case 201:
				SetQSlp(EventSource.First_, value);
				break;
			case 202:
				SetGain(EventSource.First_, value);
				break;
			}
		}

		private void FaderChangeVaule(int code, float value)
		{
			SetLimit(EventSource.Second, code, value);
		}

		/// <summary>
		/// The button is toggled first, and its new state is what SetLimit receives.
		/// </summary>
		private void ButtonRms_Click(object sender, EventArgs e)
		{
			ButtonCheck buttonCheck = (ButtonCheck)sender;
			buttonCheck.Checked = !buttonCheck.Checked;
			SetLimit(EventSource.First_, -1, buttonCheck.Checked ? 1 : 0);
		}

		private void ButtonRmsFilter_Click(object sender, EventArgs e)
		{
			ButtonCheck buttonCheck = (ButtonCheck)sender;
			buttonCheck.Checked = !buttonCheck.Checked;
			SetLimit(EventSource.First_, -2, buttonCheck.Checked ? 1 : 0);
		}

		private void ButtonPeak_Click(object sender, EventArgs e)
		{
			ButtonCheck buttonCheck = (ButtonCheck)sender;
			buttonCheck.Checked = !buttonCheck.Checked;
			SetLimit(EventSource.First_, -3, buttonCheck.Checked ? 1 : 0);
		}

		private void ButtonDamp_Click(object sender, EventArgs e)
		{
			ButtonCheck buttonCheck = (ButtonCheck)sender;
			buttonCheck.Checked = !buttonCheck.Checked;
			SetLimit(EventSource.First_, -4, buttonCheck.Checked ? 1 : 0);
		}

		/// <summary>
		/// Reads a slot's stored value and, when write is true, writes it first. Unlike SetLimit it
		/// does not clamp or use Rms_Av or PeakAv. Slots outside 0–7 return 0.
		/// </summary>
		private float VistVaule(int no, float val, bool write)
		{
			switch (no)
			{
			case 0:
				if (write)
				{
					outPara.rmsl.powr = val;
				}
				return outPara.rmsl.powr;
			case 1:
				if (write)
				{
					outPara.rmsl.atck = val;
				}
				return outPara.rmsl.atck;
			case 2:
				if (write)
				{
					outPara.rmsl.hold = val;
				}
				return outPara.rmsl.hold;
			case 3:
				if (write)
				{
					outPara.rmsl.rels = val;
				}
				return outPara.rmsl.rels;
			case 4:
				if (write)
				{
					// The voltage is stored in whole volts. Adding 0.4 before truncating rounds
					// 12.6 up to 13 and 12.5 down to 12.
					outPara.peak.volt = (int)(val + 0.4);
				}
				return outPara.peak.volt;
			case 5:
				if (write)
				{
					outPara.peak.hold = val;
				}
				return outPara.peak.hold;
			case 6:
				if (write)
				{
					outPara.peak.rels = val;
				}
				return outPara.peak.rels;
			case 7:
				if (write)
				{
					outPara.damp.rstc = val;
				}
				return outPara.damp.rstc;
			default:
				return 0f;
			}
		}

		/// <summary>
		/// Copies a slot's stored value, not divided by Rms_Av or PeakAv, into its panel only. The
		/// value used for each slot matches VistVaule.
		/// </summary>
		private void SetTextBox(int no)
		{
			float value = 0f;
			switch (no)
			{
			case 0:
				value = outPara.rmsl.powr;
				break;
			case 1:
				value = outPara.rmsl.atck;
				break;
			case 2:
				value = outPara.rmsl.hold;
				break;
			case 3:
				value = outPara.rmsl.rels;
				break;
			case 4:
				value = outPara.peak.volt;
				break;
			case 5:
				value = outPara.peak.hold;
				break;
			case 6:
				value = outPara.peak.rels;
				break;
			case 7:
				value = outPara.damp.rstc;
				break;
			}
			listUion[no].Value = value;
		}

		/// <summary>
		/// Keeps the existing filter panel unless it is null or disposed. It sets up two buttons
		/// from the filter labels and enable states, and connects them to ButtonFilter_Click and
		/// ButtonFirlter_MouseMove.
		/// </summary>
		private void GroupBoxFilterBuilding()
		{
			panelFilter = ((panelFilter == null || panelFilter.IsDisposed) ? new PanelFilter() : panelFilter);
			panelFilter.SetFilterNum(2);
			panelFilter.SetBtn(0, outPara.FtArryRms[0].GetBtnText(), outPara.FtArryRms[0].enable == 1);
			panelFilter.SetBtn(1, outPara.FtArryRms[1].GetBtnText(), outPara.FtArryRms[1].enable == 1);
			panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
		}

		/// <summary>
		/// Shows the filter group with no filter selected. Coefficients for both filters are
		/// computed before their curves, in the same order GetCurve uses, and then the sum is
		/// built.
		/// </summary>
		private void GroupBoxFilterFirstShow()
		{
			TimeIndex = -1;
			ChangeDel();
			DspAlgorithm.CalcAB(outPara.FtArryRms[0], sampleRate);
			DspAlgorithm.CalcAB(outPara.FtArryRms[1], sampleRate);
			sumWave.WaveFt[0].CalcGain(outPara.FtArryRms[0]);
			sumWave.WaveFt[1].CalcGain(outPara.FtArryRms[1]);
			sumWave.WaveFt[0].CalcCurveMage();
			sumWave.WaveFt[1].CalcCurveMage();
			sumWave.CalcAllCurveMage();
			groupBoxFilt.Show();
			ReDraw();
		}

		private void ButtonFilter_Click(int index)
		{
			SetIndex(EventSource.First_, index);
		}

		/// <summary>
		/// Dragging over a filter button selects that filter first. SetEnab then acts on it with
		/// EventSource.Second.
		/// </summary>
		private void ButtonFirlter_MouseMove(int index, bool en)
		{
			if (index != TimeIndex)
			{
				SetIndex(EventSource.First_, index);
			}
			SetEnab(EventSource.Second, en ? 1 : 0);
		}

		private void Btn_enable_Click(object sender, EventArgs e)
		{
			// Sends the opposite of the current state. ChangeDel, run inside SetEnab, then sets
			// the button from the stored enable bit.
			SetEnab(EventSource.First_, (!btn_enable.Checked) ? 1 : 0);
		}

		/// <summary>
		/// Refills the type list each time with three names from FilterName, and puts it above the
		/// other controls.
		/// </summary>
		private void Btn_code_Click(object sender, EventArgs e)
		{
			object[] items = new object[3]
			{
				FilterName.GetName(12),
				FilterName.GetName(11),
				FilterName.GetName(0)
			};
			listBox_code.Items.Clear();
			listBox_code.Items.AddRange(items);
			listBox_code.Show();
			listBox_code.BringToFront();
		}

		private void ListBox_fcode_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBox listBox_ = (ListBox)sender;
			btn_fcode.Focus();
			listBox_.Hide();
			listBox_.Refresh();
			// The chosen name is turned back into its code, and SetCode applies it to the selected
			// filter.
			float val = (int)FilterName.NameToCode(listBox_code.Text);
			SetCode(EventSource.First_, val);
		}

		private void ListBox_focde_MouseLeave(object sender, EventArgs e)
		{
			ListBox listBox = (ListBox)sender;
			btn_fcode.Focus();
			listBox.Hide();
			listBox.Refresh();
		}

		/// <summary>
		/// Detail controls are shown only when TimeIndex is 0 or 1. Slope and Q share panelQSlp and
		/// only the caption changes. The gain panel is shown only for filter types that use gain.
		/// </summary>
		private void ChangeDel()
		{
			if (TimeIndex < 0 || TimeIndex >= 2)
			{
				btn_enable.Hide();
				btn_fcode.Hide();
				btnFIRImpt.Hide();
				btnFIRExpt.Hide();
				panelFreq.Hide();
				panelQSlp.Hide();
				panelGain.Hide();
				labelType.Hide();
				labelFreq.Hide();
				labelSlop.Hide();
				labelQVal.Hide();
				labelGain.Hide();
				return;
			}
			btn_enable.Show();
			btn_fcode.Show();
			panelFreq.Show();
			panelQSlp.Show();
			labelType.Show();
			labelFreq.Show();
			FilterIIR filterIIR = outPara.FtArryRms[TimeIndex];
			labelSlop.Visible = filterIIR.IsUseSlop();
			labelQVal.Visible = !filterIIR.IsUseSlop();
			panelGain.Visible = filterIIR.IsUseGain();
			labelGain.Visible = filterIIR.IsUseGain();
			btn_enable.Checked = (filterIIR.enable == 1);
			btn_fcode.Text = filterIIR.GetName();
			panelFreq.Value = filterIIR.f0;
			panelQSlp.Value = filterIIR.SlopeOrQ;
			panelGain.Value = filterIIR.gain;
		}

		/// <summary>
		/// Updates one filter button's label and lit state. Indexes outside FtArryRms are ignored.
		/// </summary>
		private void ChangeBtnTextOrg(int no)
		{
			if (no >= 0 && no < outPara.FtArryRms.Length)
			{
				FilterIIR filterIIR = outPara.FtArryRms[no];
				panelFilter.SetBtn(no, filterIIR.GetBtnText(), filterIIR.enable == 1);
			}
		}

		/// <summary>
		/// Paints into a new bitmap one pixel larger than the curve area in each direction, gives
		/// it to pw, and then disposes the bitmap and its Graphics.
		/// </summary>
		private void ReDraw()
		{
			Bitmap bitmap = new Bitmap(pw.Curve.Width + 1, pw.Curve.Height + 1);
			Graphics graphics = Graphics.FromImage(bitmap);
			sumWave.DrawMage(graphics, TimeIndex, chan);
			pw.ReDraw(bitmap);
			graphics.Dispose();
			bitmap.Dispose();
		}

		/// <summary>
		/// Disables each enabled filter. TimeIndex is set to that filter while GetCurve recomputes
		/// and pushes it, and it ends at -1.
		/// </summary>
		private void CloseFilter()
		{
			if (outPara.FtArryRms == null)
			{
				return;
			}
			if (outPara.FtArryRms[0].enable == 1)
			{
				outPara.FtArryRms[0].enable = 0;
				TimeIndex = 0;
				GetCurve();
			}
			if (outPara.FtArryRms[1].enable == 1)
			{
				outPara.FtArryRms[1].enable = 0;
				TimeIndex = 1;
				GetCurve();
			}
			TimeIndex = -1;
		}

		/// <summary>
		/// Needs a valid TimeIndex. The frequency panel gets step 0, while Q/slope and gain use the
		/// steps from ftLimit.
		/// </summary>
		public void GetLimit()
		{
			FilterIIR outPara = this.outPara.FtArryRms[TimeIndex];
			outPara.GetParaLimit(ftLimit);
			conLimit = sumWave.GetConAreaLimit((PEQcode)(int)outPara.code, ref ftLimit);
			panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0f);
			panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
			panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
		}

		/// <summary>
		/// Needs a valid TimeIndex. The steps run in order: button label, coefficients, curve,
		/// summed curve, push to the product, then the cursor.
		/// </summary>
		private void GetCurve()
		{
			ChangeBtnTextOrg(TimeIndex);
			FilterIIR filterIIR = outPara.FtArryRms[TimeIndex];
			DspAlgorithm.CalcAB(filterIIR, sampleRate);
			sumWave.WaveFt[TimeIndex].CalcGain(filterIIR);
			sumWave.WaveFt[TimeIndex].CalcCurveMage();
			sumWave.CalcSum();
			((ProductInterface)product).UpdataFilter(DestGrop.Limitr, EffectBuilding.Envir, chan, TimeIndex);
			ChangeCur();
		}

		/// <summary>
		/// With no valid selection the cursor count is set to 0.
		/// </summary>
		private void ChangeCur()
		{
			if (TimeIndex < 0 || TimeIndex >= outPara.FtArryRms.Length)
			{
				sumWave.cursor.Count = 0;
				return;
			}
			FilterIIR paraOrg = outPara.FtArryRms[TimeIndex];
			sumWave.GetOrg(ref paraOrg);
		}

		/// <summary>
		/// A hit on a cursor takes priority and only redraws. Otherwise a click on a filter's curve
		/// selects that filter.
		/// </summary>
		private void Contr_MouseDown(object sender, MouseEventArgs e)
		{
			if (sumWave.Cursor_MouseDown_FindCursor(e))
			{
				ReDraw();
				return;
			}
			int num = sumWave.Cursor_MouseDown_FindFt(e);
			if (num != -1)
			{
				SetIndex(EventSource.First_, num);
			}
		}

		/// <summary>
		/// The pointer position at release is applied once more before the cursor is released.
		/// </summary>
		private void Contr_MouseUp(object sender, MouseEventArgs e)
		{
			Contr_Move(sender, e);
			sumWave.Cursor_MouseUp();
			ReDraw();
		}

		private void Contr_MouseMove(object sender, MouseEventArgs e)
		{
			Contr_Move(sender, e);
		}

		/// <summary>
		/// Cursor_Move may change the selected filter within ftLimit. When it reports a change, the
		/// panels and curve are updated and all three values are broadcast, even one that did not
		/// change.
		/// </summary>
		private void Contr_Move(object sender, MouseEventArgs e)
		{
			if (TimeIndex < 0 || TimeIndex >= outPara.CountFtRms)
			{
				return;
			}
			FilterIIR paraNew = outPara.FtArryRms[TimeIndex];
			if (sumWave.Cursor_Move(ref paraNew, ftLimit, e))
			{
				panelFreq.Value = paraNew.f0;
				panelGain.Value = paraNew.gain;
				panelQSlp.Value = paraNew.SlopeOrQ;
				int value = TimeIndex;
				GetCurve();
				ReDraw();
				P2P p = new P2P(MsgSource.Limit);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTF0, new ThreeValueMessage<int, int, float>(chan, value, paraNew.f0), null, null);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTGA, new ThreeValueMessage<int, int, float>(chan, value, paraNew.gain), null, null);
				MessageEvent?.BeginInvoke(p, MSG_TYPE.PEQ_FTQS, new ThreeValueMessage<int, int, float>(chan, value, paraNew.SlopeOrQ), null, null);
			}
		}

		/// <summary>
		/// Runs on Enter only. The address must parse as a ushort and the value as a float, and
		/// otherwise nothing happens. A good pair is written into the parameter area and a packet
		/// is queued with TimeMs.Get() + 100.
		/// </summary>
		private void TboxVaule_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			if (e.KeyCode != Keys.Return)
			{
				return;
			}
			e.Handled = true;
			textBox.SelectAll();
			if (!ushort.TryParse(textBoxAddess.Text, out ushort result))
			{
				return;
			}
			if (!float.TryParse(textBoxValue.Text, out float result2))
			{
				return;
			}
			ProductDspd productDspd = (ProductDspd)product;
			productDspd.paraArea.SetParameter(result, result2);
			PackDspd.NewPackPermer(productDspd, result, TimeMs.Get() + 100);
		}

		/// <summary>
		/// Preset L sets RMS attack 25 ms, hold 1 ms and release 0.15 s, and peak hold 1 ms and
		/// release 2 s. It writes the stored values directly, with no clamping or broadcast.
		/// </summary>
		private void buttonCheck1_Click(object sender, EventArgs e)
		{
			if (outPara.rmsl != null)
			{
				listUion[1].Value = (listFade[1].Value = (outPara.rmsl.atck = 0.025f));
				listUion[2].Value = (listFade[2].Value = (outPara.rmsl.hold = 0.001f));
				listUion[3].Value = (listFade[3].Value = (outPara.rmsl.rels = 0.15f));
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
			}
			if (outPara.peak != null)
			{
				listUion[5].Value = (listFade[5].Value = (outPara.peak.hold = 0.001f));
				listUion[6].Value = (listFade[6].Value = (outPara.peak.rels = 2f));
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
			}
		}

		/// <summary>
		/// Preset M sets RMS attack 12 ms, hold 1 ms and release 0.1 s, and peak hold 1 ms and
		/// release 1 s. It takes the same direct path as preset L.
		/// </summary>
		private void buttonCheck2_Click(object sender, EventArgs e)
		{
			if (outPara.rmsl != null)
			{
				listUion[1].Value = (listFade[1].Value = (outPara.rmsl.atck = 0.012f));
				listUion[2].Value = (listFade[2].Value = (outPara.rmsl.hold = 0.001f));
				listUion[3].Value = (listFade[3].Value = (outPara.rmsl.rels = 0.1f));
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
			}
			if (outPara.peak != null)
			{
				listUion[5].Value = (listFade[5].Value = (outPara.peak.hold = 0.001f));
				listUion[6].Value = (listFade[6].Value = (outPara.peak.rels = 1f));
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
			}
		}

		/// <summary>
		/// Preset H sets RMS attack 5 ms, hold 1 ms and release 0.05 s, and peak hold 1 ms and
		/// release 0.5 s.
		/// </summary>
		private void buttonCheck3_Click(object sender, EventArgs e)
		{
			if (outPara.rmsl != null)
			{
				listUion[1].Value = (listFade[1].Value = (outPara.rmsl.atck = 0.005f));
				listUion[2].Value = (listFade[2].Value = (outPara.rmsl.hold = 0.001f));
				listUion[3].Value = (listFade[3].Value = (outPara.rmsl.rels = 0.05f));
				((ProductInterface)product).UpdataRmsl(EffectBuilding.Envir, chan);
			}
			if (outPara.peak != null)
			{
				listUion[5].Value = (listFade[5].Value = (outPara.peak.hold = 0.001f));
				listUion[6].Value = (listFade[6].Value = (outPara.peak.rels = 0.5f));
				((ProductInterface)product).UpdataPeak(EffectBuilding.Envir, chan);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the fixed controls. Design-time captions are replaced by ChangeLanguage, and
		/// the curve's left axis range is replaced by ParaUpdata. The limiter faders and panels are
		/// not created here but in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxFilt = new SyveTro.GroupBoxEx(this.components);
			this.listBox_code = new System.Windows.Forms.ListBox();
			this.panelFilter = new SyveTro.PanelFilter();
			this.groupBoxDel = new SyveTro.GroupBoxEx(this.components);
			this.btn_enable = new SyveTro.ButtonCheck();
			this.btnFIRImpt = new System.Windows.Forms.Button();
			this.btnFIRExpt = new System.Windows.Forms.Button();
			this.labelQVal = new System.Windows.Forms.Label();
			this.labelGain = new System.Windows.Forms.Label();
			this.labelSlop = new System.Windows.Forms.Label();
			this.labelType = new System.Windows.Forms.Label();
			this.labelFreq = new System.Windows.Forms.Label();
			this.panelQSlp = new SyveTro.PanelBtnUion();
			this.panelGain = new SyveTro.PanelBtnUion();
			this.panelFreq = new SyveTro.PanelBtnUion();
			this.btn_fcode = new System.Windows.Forms.Button();
			this.textBoxValue = new SyveTro.TextBoxValue();
			this.textBoxAddess = new SyveTro.TextBoxValue();
			this.pw = new SyveTro.PictureBoxFilter();
			this.groupBoxDamp = new SyveTro.GroupBoxEx(this.components);
			this.lDamp = new System.Windows.Forms.Label();
			this.btnDamp = new SyveTro.ButtonCheck();
			this.groupBoxPeak = new SyveTro.GroupBoxEx(this.components);
			this.lPeakRele = new System.Windows.Forms.Label();
			this.lPeakThre = new System.Windows.Forms.Label();
			this.lPeakHold = new System.Windows.Forms.Label();
			this.btnPeak = new SyveTro.ButtonCheck();
			this.groupBoxRmsl = new SyveTro.GroupBoxEx(this.components);
			this.buttonCheck3 = new SyveTro.ButtonCheck();
			this.buttonCheck2 = new SyveTro.ButtonCheck();
			this.buttonCheck1 = new SyveTro.ButtonCheck();
			this.lRmsRele = new System.Windows.Forms.Label();
			this.lRmsHold = new System.Windows.Forms.Label();
			this.lRmsAttk = new System.Windows.Forms.Label();
			this.lRmsThre = new System.Windows.Forms.Label();
			this.btnFreq = new SyveTro.ButtonCheck();
			this.btnRmsl = new SyveTro.ButtonCheck();
			this.groupBoxFilt.SuspendLayout();
			this.groupBoxDel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pw)).BeginInit();
			this.groupBoxDamp.SuspendLayout();
			this.groupBoxPeak.SuspendLayout();
			this.groupBoxRmsl.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxFilt
			// 
			this.groupBoxFilt.BorderColor = System.Drawing.Color.Gray;
			this.groupBoxFilt.Controls.Add(this.listBox_code);
			this.groupBoxFilt.Controls.Add(this.panelFilter);
			this.groupBoxFilt.Controls.Add(this.groupBoxDel);
			this.groupBoxFilt.Controls.Add(this.pw);
			this.groupBoxFilt.Location = new System.Drawing.Point(4, 286);
			this.groupBoxFilt.Name = "groupBoxFilt";
			this.groupBoxFilt.Size = new System.Drawing.Size(1000, 310);
			this.groupBoxFilt.TabIndex = 8;
			this.groupBoxFilt.TabStop = false;
			// 
			// listBox_code
			// 
			this.listBox_code.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.listBox_code.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.listBox_code.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBox_code.Font = new System.Drawing.Font("微软雅黑", 10F);
			this.listBox_code.ForeColor = System.Drawing.Color.LightGray;
			this.listBox_code.FormattingEnabled = true;
			this.listBox_code.ItemHeight = 19;
			this.listBox_code.Items.AddRange(new object[] {
            "HighShelving",
            "LowShelving",
            "Peaking"});
			this.listBox_code.Location = new System.Drawing.Point(335, 204);
			this.listBox_code.Name = "listBox_code";
			this.listBox_code.Size = new System.Drawing.Size(110, 57);
			this.listBox_code.TabIndex = 103;
			this.listBox_code.Visible = false;
			this.listBox_code.SelectedIndexChanged += new System.EventHandler(this.ListBox_fcode_SelectedIndexChanged);
			this.listBox_code.MouseLeave += new System.EventHandler(this.ListBox_focde_MouseLeave);
			// 
			// panelFilter
			// 
			this.panelFilter.Location = new System.Drawing.Point(17, 233);
			this.panelFilter.Name = "panelFilter";
			this.panelFilter.Size = new System.Drawing.Size(116, 72);
			this.panelFilter.TabIndex = 302;
			// 
			// groupBoxDel
			// 
			this.groupBoxDel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.groupBoxDel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			this.groupBoxDel.BorderColor = System.Drawing.Color.Gray;
			this.groupBoxDel.Controls.Add(this.btn_enable);
			this.groupBoxDel.Controls.Add(this.btnFIRImpt);
			this.groupBoxDel.Controls.Add(this.btnFIRExpt);
			this.groupBoxDel.Controls.Add(this.labelQVal);
			this.groupBoxDel.Controls.Add(this.labelGain);
			this.groupBoxDel.Controls.Add(this.labelSlop);
			this.groupBoxDel.Controls.Add(this.labelType);
			this.groupBoxDel.Controls.Add(this.labelFreq);
			this.groupBoxDel.Controls.Add(this.panelQSlp);
			this.groupBoxDel.Controls.Add(this.panelGain);
			this.groupBoxDel.Controls.Add(this.panelFreq);
			this.groupBoxDel.Controls.Add(this.btn_fcode);
			this.groupBoxDel.Location = new System.Drawing.Point(150, 233);
			this.groupBoxDel.Name = "groupBoxDel";
			this.groupBoxDel.Size = new System.Drawing.Size(750, 70);
			this.groupBoxDel.TabIndex = 301;
			this.groupBoxDel.TabStop = false;
			// 
			// btn_enable
			// 
			this.btn_enable.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btn_enable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btn_enable.Checked = false;
			this.btn_enable.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.btn_enable.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btn_enable.FlatAppearance.BorderSize = 0;
			this.btn_enable.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btn_enable.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btn_enable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn_enable.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_enable.ForeColor = System.Drawing.Color.LightGray;
			this.btn_enable.Location = new System.Drawing.Point(55, 29);
			this.btn_enable.Name = "btn_enable";
			this.btn_enable.Size = new System.Drawing.Size(110, 35);
			this.btn_enable.TabIndex = 20;
			this.btn_enable.Text = "已启用";
			this.btn_enable.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btn_enable.UseVisualStyleBackColor = false;
			this.btn_enable.Visible = false;
			this.btn_enable.Click += new System.EventHandler(this.Btn_enable_Click);
			// 
			// btnFIRImpt
			// 
			this.btnFIRImpt.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnFIRImpt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRImpt.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRImpt.FlatAppearance.BorderSize = 0;
			this.btnFIRImpt.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(63)))), ((int)(((byte)(75)))));
			this.btnFIRImpt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRImpt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFIRImpt.Font = new System.Drawing.Font("微软雅黑", 10.5F);
			this.btnFIRImpt.ForeColor = System.Drawing.Color.LightGray;
			this.btnFIRImpt.Location = new System.Drawing.Point(445, 29);
			this.btnFIRImpt.Name = "btnFIRImpt";
			this.btnFIRImpt.Size = new System.Drawing.Size(110, 35);
			this.btnFIRImpt.TabIndex = 64;
			this.btnFIRImpt.Text = "FIR 导入";
			this.btnFIRImpt.UseVisualStyleBackColor = false;
			this.btnFIRImpt.Visible = false;
			// 
			// btnFIRExpt
			// 
			this.btnFIRExpt.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnFIRExpt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRExpt.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRExpt.FlatAppearance.BorderSize = 0;
			this.btnFIRExpt.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(63)))), ((int)(((byte)(75)))));
			this.btnFIRExpt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btnFIRExpt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFIRExpt.Font = new System.Drawing.Font("微软雅黑", 10.5F);
			this.btnFIRExpt.ForeColor = System.Drawing.Color.LightGray;
			this.btnFIRExpt.Location = new System.Drawing.Point(575, 29);
			this.btnFIRExpt.Name = "btnFIRExpt";
			this.btnFIRExpt.Size = new System.Drawing.Size(110, 35);
			this.btnFIRExpt.TabIndex = 64;
			this.btnFIRExpt.Text = "FIR 导出";
			this.btnFIRExpt.UseVisualStyleBackColor = false;
			this.btnFIRExpt.Visible = false;
			// 
			// labelQVal
			// 
			this.labelQVal.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelQVal.AutoSize = true;
			this.labelQVal.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.labelQVal.ForeColor = System.Drawing.Color.LightGray;
			this.labelQVal.Location = new System.Drawing.Point(492, 8);
			this.labelQVal.Name = "labelQVal";
			this.labelQVal.Size = new System.Drawing.Size(30, 17);
			this.labelQVal.TabIndex = 48;
			this.labelQVal.Text = "Q值";
			this.labelQVal.Visible = false;
			// 
			// labelGain
			// 
			this.labelGain.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelGain.AutoSize = true;
			this.labelGain.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelGain.ForeColor = System.Drawing.Color.LightGray;
			this.labelGain.Location = new System.Drawing.Point(607, 8);
			this.labelGain.Name = "labelGain";
			this.labelGain.Size = new System.Drawing.Size(52, 17);
			this.labelGain.TabIndex = 47;
			this.labelGain.Text = "增益 dB";
			this.labelGain.Visible = false;
			// 
			// labelSlop
			// 
			this.labelSlop.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelSlop.AutoSize = true;
			this.labelSlop.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelSlop.ForeColor = System.Drawing.Color.LightGray;
			this.labelSlop.Location = new System.Drawing.Point(475, 8);
			this.labelSlop.Name = "labelSlop";
			this.labelSlop.Size = new System.Drawing.Size(54, 17);
			this.labelSlop.TabIndex = 46;
			this.labelSlop.Text = "斜率 oct";
			this.labelSlop.Visible = false;
			// 
			// labelType
			// 
			this.labelType.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelType.AutoSize = true;
			this.labelType.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.labelType.ForeColor = System.Drawing.Color.LightGray;
			this.labelType.Location = new System.Drawing.Point(227, 8);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(32, 17);
			this.labelType.TabIndex = 44;
			this.labelType.Text = "类型";
			this.labelType.Visible = false;
			// 
			// labelFreq
			// 
			this.labelFreq.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelFreq.AutoSize = true;
			this.labelFreq.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelFreq.ForeColor = System.Drawing.Color.LightGray;
			this.labelFreq.Location = new System.Drawing.Point(357, 8);
			this.labelFreq.Name = "labelFreq";
			this.labelFreq.Size = new System.Drawing.Size(32, 17);
			this.labelFreq.TabIndex = 45;
			this.labelFreq.Text = "频率";
			this.labelFreq.Visible = false;
			// 
			// panelQSlp
			// 
			this.panelQSlp.Av = 1F;
			this.panelQSlp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.panelQSlp.Code = 0;
			this.panelQSlp.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.panelQSlp.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelQSlp.Location = new System.Drawing.Point(445, 29);
			this.panelQSlp.Margin = new System.Windows.Forms.Padding(0);
			this.panelQSlp.Name = "panelQSlp";
			this.panelQSlp.Size = new System.Drawing.Size(113, 35);
			this.panelQSlp.StepType = 0;
			this.panelQSlp.TabIndex = 62;
			this.panelQSlp.TabStop = false;
			this.panelQSlp.Value = 0F;
			// 
			// panelGain
			// 
			this.panelGain.Av = 1F;
			this.panelGain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.panelGain.Code = 0;
			this.panelGain.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.panelGain.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelGain.Location = new System.Drawing.Point(575, 29);
			this.panelGain.Margin = new System.Windows.Forms.Padding(0);
			this.panelGain.Name = "panelGain";
			this.panelGain.Size = new System.Drawing.Size(113, 35);
			this.panelGain.StepType = 0;
			this.panelGain.TabIndex = 63;
			this.panelGain.TabStop = false;
			this.panelGain.Value = 0F;
			// 
			// panelFreq
			// 
			this.panelFreq.Av = 1F;
			this.panelFreq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.panelFreq.Code = 0;
			this.panelFreq.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.panelFreq.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelFreq.Location = new System.Drawing.Point(315, 29);
			this.panelFreq.Margin = new System.Windows.Forms.Padding(0);
			this.panelFreq.Name = "panelFreq";
			this.panelFreq.Size = new System.Drawing.Size(113, 35);
			this.panelFreq.StepType = 0;
			this.panelFreq.TabIndex = 61;
			this.panelFreq.TabStop = false;
			this.panelFreq.Value = 0F;
			// 
			// btn_fcode
			// 
			this.btn_fcode.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btn_fcode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btn_fcode.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btn_fcode.FlatAppearance.BorderSize = 0;
			this.btn_fcode.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(63)))), ((int)(((byte)(75)))));
			this.btn_fcode.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.btn_fcode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn_fcode.Font = new System.Drawing.Font("微软雅黑", 10.5F);
			this.btn_fcode.ForeColor = System.Drawing.Color.LightGray;
			this.btn_fcode.Location = new System.Drawing.Point(185, 29);
			this.btn_fcode.Name = "btn_fcode";
			this.btn_fcode.Size = new System.Drawing.Size(110, 35);
			this.btn_fcode.TabIndex = 21;
			this.btn_fcode.Text = "Peaking";
			this.btn_fcode.UseVisualStyleBackColor = false;
			this.btn_fcode.Visible = false;
			this.btn_fcode.Click += new System.EventHandler(this.Btn_code_Click);
			// 
			// textBoxValue
			// 
			this.textBoxValue.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.textBoxValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.textBoxValue.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.textBoxValue.Location = new System.Drawing.Point(935, 266);
			this.textBoxValue.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxValue.MaximumSize = new System.Drawing.Size(59, 25);
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new System.Drawing.Size(59, 24);
			this.textBoxValue.TabIndex = 10;
			this.textBoxValue.Text = "1";
			this.textBoxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxValue.Visible = false;
			this.textBoxValue.WordWrap = false;
			this.textBoxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TboxVaule_KeyDown);
			// 
			// textBoxAddess
			// 
			this.textBoxAddess.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxAddess.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
			this.textBoxAddess.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxAddess.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.textBoxAddess.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.textBoxAddess.Location = new System.Drawing.Point(935, 236);
			this.textBoxAddess.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxAddess.MaximumSize = new System.Drawing.Size(59, 25);
			this.textBoxAddess.Name = "textBoxAddess";
			this.textBoxAddess.Size = new System.Drawing.Size(59, 24);
			this.textBoxAddess.TabIndex = 9;
			this.textBoxAddess.Text = "493";
			this.textBoxAddess.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxAddess.Visible = false;
			this.textBoxAddess.WordWrap = false;
			// 
			// pw
			// 
			this.pw.AxisAv = 0F;
			this.pw.AxisMax = 25000F;
			this.pw.AxisMin = 10F;
			this.pw.AxisUnit = null;
			this.pw.Location = new System.Drawing.Point(17, 10);
			this.pw.Name = "pw";
			this.pw.Size = new System.Drawing.Size(976, 212);
			this.pw.TabIndex = 102;
			this.pw.TabStop = false;
			this.pw.YLEn = true;
			this.pw.YLMax = 15F;
			this.pw.YLMin = -15F;
			this.pw.YLUnit = "dB";
			this.pw.YREn = true;
			this.pw.YRMax = 180F;
			this.pw.YRMin = -180F;
			this.pw.YRUnit = "°";
			this.pw.Boder = true;
			// 
			// groupBoxDamp
			// 
			this.groupBoxDamp.BorderColor = System.Drawing.Color.Gray;
			this.groupBoxDamp.Controls.Add(this.lDamp);
			this.groupBoxDamp.Controls.Add(this.btnDamp);
			this.groupBoxDamp.Location = new System.Drawing.Point(867, 1);
			this.groupBoxDamp.Name = "groupBoxDamp";
			this.groupBoxDamp.Size = new System.Drawing.Size(136, 280);
			this.groupBoxDamp.TabIndex = 7;
			this.groupBoxDamp.TabStop = false;
			// 
			// lDamp
			// 
			this.lDamp.AutoSize = true;
			this.lDamp.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lDamp.ForeColor = System.Drawing.Color.LightGray;
			this.lDamp.Location = new System.Drawing.Point(45, 55);
			this.lDamp.Name = "lDamp";
			this.lDamp.Size = new System.Drawing.Size(32, 17);
			this.lDamp.TabIndex = 12;
			this.lDamp.Text = "阻抗";
			// 
			// btnDamp
			// 
			this.btnDamp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnDamp.Checked = false;
			this.btnDamp.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.btnDamp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnDamp.FlatAppearance.BorderSize = 0;
			this.btnDamp.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.btnDamp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnDamp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnDamp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDamp.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnDamp.ForeColor = System.Drawing.Color.LightGray;
			this.btnDamp.Location = new System.Drawing.Point(6, 10);
			this.btnDamp.Name = "btnDamp";
			this.btnDamp.Size = new System.Drawing.Size(124, 35);
			this.btnDamp.TabIndex = 1;
			this.btnDamp.Text = "阻尼控制  已关闭";
			this.btnDamp.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnDamp.UseVisualStyleBackColor = false;
			// 
			// groupBoxPeak
			// 
			this.groupBoxPeak.BorderColor = System.Drawing.Color.Gray;
			this.groupBoxPeak.Controls.Add(this.lPeakRele);
			this.groupBoxPeak.Controls.Add(this.lPeakThre);
			this.groupBoxPeak.Controls.Add(this.lPeakHold);
			this.groupBoxPeak.Controls.Add(this.btnPeak);
			this.groupBoxPeak.Location = new System.Drawing.Point(495, 1);
			this.groupBoxPeak.Name = "groupBoxPeak";
			this.groupBoxPeak.Size = new System.Drawing.Size(365, 280);
			this.groupBoxPeak.TabIndex = 6;
			this.groupBoxPeak.TabStop = false;
			// 
			// lPeakRele
			// 
			this.lPeakRele.AutoSize = true;
			this.lPeakRele.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lPeakRele.ForeColor = System.Drawing.Color.LightGray;
			this.lPeakRele.Location = new System.Drawing.Point(265, 55);
			this.lPeakRele.Name = "lPeakRele";
			this.lPeakRele.Size = new System.Drawing.Size(56, 17);
			this.lPeakRele.TabIndex = 13;
			this.lPeakRele.Text = "释放时间";
			// 
			// lPeakThre
			// 
			this.lPeakThre.AutoSize = true;
			this.lPeakThre.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lPeakThre.ForeColor = System.Drawing.Color.LightGray;
			this.lPeakThre.Location = new System.Drawing.Point(28, 55);
			this.lPeakThre.Name = "lPeakThre";
			this.lPeakThre.Size = new System.Drawing.Size(56, 17);
			this.lPeakThre.TabIndex = 11;
			this.lPeakThre.Text = "电压阀值";
			// 
			// lPeakHold
			// 
			this.lPeakHold.AutoSize = true;
			this.lPeakHold.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lPeakHold.ForeColor = System.Drawing.Color.LightGray;
			this.lPeakHold.Location = new System.Drawing.Point(147, 55);
			this.lPeakHold.Name = "lPeakHold";
			this.lPeakHold.Size = new System.Drawing.Size(56, 17);
			this.lPeakHold.TabIndex = 12;
			this.lPeakHold.Text = "保持时间";
			// 
			// btnPeak
			// 
			this.btnPeak.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnPeak.Checked = false;
			this.btnPeak.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.btnPeak.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnPeak.FlatAppearance.BorderSize = 0;
			this.btnPeak.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.btnPeak.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnPeak.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnPeak.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnPeak.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnPeak.ForeColor = System.Drawing.Color.LightGray;
			this.btnPeak.Location = new System.Drawing.Point(6, 10);
			this.btnPeak.Name = "btnPeak";
			this.btnPeak.Size = new System.Drawing.Size(351, 35);
			this.btnPeak.TabIndex = 1;
			this.btnPeak.Text = "峰值限幅器    已关闭";
			this.btnPeak.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnPeak.UseVisualStyleBackColor = false;
			// 
			// groupBoxRmsl
			// 
			this.groupBoxRmsl.BorderColor = System.Drawing.Color.Gray;
			this.groupBoxRmsl.Controls.Add(this.buttonCheck3);
			this.groupBoxRmsl.Controls.Add(this.buttonCheck2);
			this.groupBoxRmsl.Controls.Add(this.buttonCheck1);
			this.groupBoxRmsl.Controls.Add(this.lRmsRele);
			this.groupBoxRmsl.Controls.Add(this.lRmsHold);
			this.groupBoxRmsl.Controls.Add(this.lRmsAttk);
			this.groupBoxRmsl.Controls.Add(this.lRmsThre);
			this.groupBoxRmsl.Controls.Add(this.btnFreq);
			this.groupBoxRmsl.Controls.Add(this.btnRmsl);
			this.groupBoxRmsl.Location = new System.Drawing.Point(4, 1);
			this.groupBoxRmsl.Name = "groupBoxRmsl";
			this.groupBoxRmsl.Size = new System.Drawing.Size(483, 280);
			this.groupBoxRmsl.TabIndex = 5;
			this.groupBoxRmsl.TabStop = false;
			// 
			// buttonCheck3
			// 
			this.buttonCheck3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck3.Checked = false;
			this.buttonCheck3.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.buttonCheck3.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck3.FlatAppearance.BorderSize = 0;
			this.buttonCheck3.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.buttonCheck3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCheck3.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.buttonCheck3.ForeColor = System.Drawing.Color.LightGray;
			this.buttonCheck3.Location = new System.Drawing.Point(6, 106);
			this.buttonCheck3.Name = "buttonCheck3";
			this.buttonCheck3.Size = new System.Drawing.Size(15, 20);
			this.buttonCheck3.TabIndex = 13;
			this.buttonCheck3.Text = "H";
			this.buttonCheck3.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck3.UseVisualStyleBackColor = false;
			this.buttonCheck3.Click += new System.EventHandler(this.buttonCheck3_Click);
			// 
			// buttonCheck2
			// 
			this.buttonCheck2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck2.Checked = false;
			this.buttonCheck2.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.buttonCheck2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck2.FlatAppearance.BorderSize = 0;
			this.buttonCheck2.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.buttonCheck2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCheck2.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.buttonCheck2.ForeColor = System.Drawing.Color.LightGray;
			this.buttonCheck2.Location = new System.Drawing.Point(6, 80);
			this.buttonCheck2.Name = "buttonCheck2";
			this.buttonCheck2.Size = new System.Drawing.Size(15, 20);
			this.buttonCheck2.TabIndex = 12;
			this.buttonCheck2.Text = "M";
			this.buttonCheck2.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck2.UseVisualStyleBackColor = false;
			this.buttonCheck2.Click += new System.EventHandler(this.buttonCheck2_Click);
			// 
			// buttonCheck1
			// 
			this.buttonCheck1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck1.Checked = false;
			this.buttonCheck1.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.buttonCheck1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck1.FlatAppearance.BorderSize = 0;
			this.buttonCheck1.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.buttonCheck1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCheck1.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.buttonCheck1.ForeColor = System.Drawing.Color.LightGray;
			this.buttonCheck1.Location = new System.Drawing.Point(6, 54);
			this.buttonCheck1.Name = "buttonCheck1";
			this.buttonCheck1.Size = new System.Drawing.Size(15, 20);
			this.buttonCheck1.TabIndex = 11;
			this.buttonCheck1.Text = "L";
			this.buttonCheck1.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.buttonCheck1.UseVisualStyleBackColor = false;
			this.buttonCheck1.Click += new System.EventHandler(this.buttonCheck1_Click);
			// 
			// lRmsRele
			// 
			this.lRmsRele.AutoSize = true;
			this.lRmsRele.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lRmsRele.ForeColor = System.Drawing.Color.LightGray;
			this.lRmsRele.Location = new System.Drawing.Point(383, 55);
			this.lRmsRele.Name = "lRmsRele";
			this.lRmsRele.Size = new System.Drawing.Size(56, 17);
			this.lRmsRele.TabIndex = 10;
			this.lRmsRele.Text = "释放时间";
			// 
			// lRmsHold
			// 
			this.lRmsHold.AutoSize = true;
			this.lRmsHold.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lRmsHold.ForeColor = System.Drawing.Color.LightGray;
			this.lRmsHold.Location = new System.Drawing.Point(264, 55);
			this.lRmsHold.Name = "lRmsHold";
			this.lRmsHold.Size = new System.Drawing.Size(56, 17);
			this.lRmsHold.TabIndex = 9;
			this.lRmsHold.Text = "保持时间";
			// 
			// lRmsAttk
			// 
			this.lRmsAttk.AutoSize = true;
			this.lRmsAttk.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lRmsAttk.ForeColor = System.Drawing.Color.LightGray;
			this.lRmsAttk.Location = new System.Drawing.Point(146, 55);
			this.lRmsAttk.Name = "lRmsAttk";
			this.lRmsAttk.Size = new System.Drawing.Size(56, 17);
			this.lRmsAttk.TabIndex = 8;
			this.lRmsAttk.Text = "上充时间";
			// 
			// lRmsThre
			// 
			this.lRmsThre.AutoSize = true;
			this.lRmsThre.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.lRmsThre.ForeColor = System.Drawing.Color.LightGray;
			this.lRmsThre.Location = new System.Drawing.Point(29, 55);
			this.lRmsThre.Name = "lRmsThre";
			this.lRmsThre.Size = new System.Drawing.Size(56, 17);
			this.lRmsThre.TabIndex = 7;
			this.lRmsThre.Text = "功率阀值";
			// 
			// btnFreq
			// 
			this.btnFreq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnFreq.Checked = false;
			this.btnFreq.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.btnFreq.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnFreq.FlatAppearance.BorderSize = 0;
			this.btnFreq.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.btnFreq.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnFreq.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnFreq.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFreq.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnFreq.ForeColor = System.Drawing.Color.LightGray;
			this.btnFreq.Location = new System.Drawing.Point(244, 10);
			this.btnFreq.Name = "btnFreq";
			this.btnFreq.Size = new System.Drawing.Size(232, 35);
			this.btnFreq.TabIndex = 0;
			this.btnFreq.Text = "频率成形 已关闭";
			this.btnFreq.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnFreq.UseVisualStyleBackColor = false;
			// 
			// btnRmsl
			// 
			this.btnRmsl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnRmsl.Checked = false;
			this.btnRmsl.CheckedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(0)))));
			this.btnRmsl.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnRmsl.FlatAppearance.BorderSize = 0;
			this.btnRmsl.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
			this.btnRmsl.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnRmsl.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnRmsl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnRmsl.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnRmsl.ForeColor = System.Drawing.Color.LightGray;
			this.btnRmsl.Location = new System.Drawing.Point(6, 10);
			this.btnRmsl.Name = "btnRmsl";
			this.btnRmsl.Size = new System.Drawing.Size(232, 35);
			this.btnRmsl.TabIndex = 0;
			this.btnRmsl.Text = "有效值限幅器   已关闭";
			this.btnRmsl.UnCheckColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
			this.btnRmsl.UseVisualStyleBackColor = false;
			// 
			// FormLimit
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
			this.ClientSize = new System.Drawing.Size(1010, 600);
			this.Controls.Add(this.groupBoxFilt);
			this.Controls.Add(this.groupBoxDamp);
			this.Controls.Add(this.groupBoxPeak);
			this.Controls.Add(this.groupBoxRmsl);
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.textBoxAddess);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(1000, 580);
			this.Name = "FormLimit";
			this.Text = "FormLimit";
			this.groupBoxFilt.ResumeLayout(false);
			this.groupBoxFilt.PerformLayout();
			this.groupBoxDel.ResumeLayout(false);
			this.groupBoxDel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pw)).EndInit();
			this.groupBoxDamp.ResumeLayout(false);
			this.groupBoxDamp.PerformLayout();
			this.groupBoxPeak.ResumeLayout(false);
			this.groupBoxPeak.PerformLayout();
			this.groupBoxRmsl.ResumeLayout(false);
			this.groupBoxRmsl.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
