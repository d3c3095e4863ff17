/*
 * Tests the SyveTro controls on a real form. It covers entry panels with arrow buttons and typed
 * text, faders dragged by mouse or moved by keys, the bottom slider, the filter button strip, the
 * mute meter, and a paint pass over every control. Host shows the controls and pumps messages so
 * handles exist before any event is sent. Protected handlers are reached through small subclasses
 * that forward the mouse methods, or through Raise, which looks up Control's non-public OnX method
 * by the event-args type. Each test records ValueChange or StatusChanged callbacks in a list and
 * checks both the values and the number of callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SyveTro;
using Xunit;

namespace Tests
{
    public class SyveTroTests
    {
        // Shown on a form under Xvfb, so clicks and painting take the real paths.
        static Form Host(params Control[] controls)
        {
            Form f = new Form();
            f.Size = new Size(900, 700);
            f.Controls.AddRange(controls);
            f.Show();
            // Pending create, layout and paint messages run here, before the test sends its own
            // events.
            Application.DoEvents();
            return f;
        }

        static void Raise(Control c, string method, EventArgs e)
        {
            // The lookup matches the exact argument type, so a KeyEventArgs selects
            // OnKeyDown(KeyEventArgs). A name that takes another type gives null, and Invoke then
            // throws.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        static MouseEventArgs Left(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        [Fact]
        public void PanelBtnUionStepsClampsAndShowsWithAvAndUnit()
        {
            PanelBtnUion p = new PanelBtnUion();
            var got = new List<Tuple<int, float>>();
            p.ValueChange += (code, v) => got.Add(Tuple.Create(code, v));
            using (Host(p))
            {
                // The delay entry of the EQ page: seconds shown in mS.
                p.SetTabIndex(101, 103, "{0:0.##}{1}", "mS");
                // The range is 0 to 0.02 s in steps of 0.00001 s.
                p.SetMaxMin(0.02f, 0f, 0.00001f);
                // Av scales the value for display only: 0.01 s times 1000 shows as "10mS".
                p.Av = 1000f;
                p.Value = 0.01f;
                TextBoxValue box = p.Controls.OfType<TextBoxValue>().Single();
                // Sorted by position, so index 0 is the down arrow and index 1 the up arrow.
                ButtonChange[] arrows = p.Controls.OfType<ButtonChange>().OrderBy(b => b.Left).ToArray();
                Assert.Equal("10mS", box.Text);
                // Setting Value from code raises no ValueChange.
                Assert.Empty(got);

                arrows[1].PerformClick();
                // One step up: 0.01 + 0.00001 = 0.01001, shown as 10.01mS. The reported code is
                // 103, the second number given to SetTabIndex.
                Assert.Equal(0.01001f, p.Value, 6);
                Assert.Equal("10.01mS", box.Text);
                Assert.Equal(103, got.Single().Item1);
                Assert.Equal(p.Value, got.Single().Item2);

                // Clamped on set; an arrow at the end of the range reports nothing.
                p.Value = 1f;
                // The value 1 is clamped to the maximum 0.02, which shows as 0.02 × 1000 = "20mS".
                Assert.Equal("20mS", box.Text);
                arrows[1].PerformClick();
                Assert.Single(got);
                arrows[0].PerformClick();
                // One step down from the maximum gives 0.02 − 0.00001 = 0.01999, the second
                // callback.
                Assert.Equal(0.01999f, p.Value, 6);
                Assert.Equal(2, got.Count);
            }
        }

        [Fact]
        public void PanelBtnUionTakesTypedValueDividedByAvAndClamped()
        {
            PanelBtnUion p = new PanelBtnUion();
            var got = new List<float>();
            p.ValueChange += (code, v) => got.Add(v);
            using (Host(p))
            {
                p.SetTabIndex(104, 104, "{0}{1}", "m");
                p.SetMaxMin(0.02f, 0f, 0.00001f);
                // Typed text is divided by Av: "3.43m" is read as 3.43 and gives 3.43 / 343 =
                // 0.01, with the unit suffix accepted.
                p.Av = 343f;
                TextBoxValue box = p.Controls.OfType<TextBoxValue>().Single();
                box.Text = "3.43m";
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal(0.01f, p.Value, 6);
                Assert.Equal(0.01f, got.Single(), 6);

                box.Text = "99";
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
                // "99" gives 99 / 343 ≈ 0.289, which is clamped to 0.02.
                Assert.Equal(0.02f, p.Value, 6);

                // Text that is no number puts the current value back and reports nothing.
                box.Text = "abc";
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
                // The text shown is the kept value times Av, 0.02 × 343, with the unit added.
                Assert.Equal(string.Format("{0}{1}", 0.02f * 343f, "m"), box.Text);
                Assert.Equal(2, got.Count);
            }
        }

        [Fact]
        public void PanelBtnUionFrequencyStepGrowsWithTheDecade()
        {
            PanelBtnUion p = new PanelBtnUion();
            using (Host(p))
            {
                p.SetTabIndex(300, 200, "{0}");
                p.SetMaxMin(20000f, 20f, 0f);
                // With StepType 1 the step follows the decade the value is in.
                p.StepType = 1;
                ButtonChange[] arrows = p.Controls.OfType<ButtonChange>().OrderBy(b => b.Left).ToArray();
                p.Value = 1000f;
                arrows[1].PerformClick();
                // Trace: up from 1000 steps by 10, giving 1010. Down twice goes 1010 → 1000 → 999,
                // because below 1000 the step is 1.
                Assert.Equal(1010f, p.Value);
                arrows[0].PerformClick();
                arrows[0].PerformClick();
                Assert.Equal(999f, p.Value);
                p.Value = 20f;
                arrows[0].PerformClick();
                // At the minimum of 20 the down arrow leaves the value unchanged.
                Assert.Equal(20f, p.Value);
            }
        }

        class DragFader : PictureBoxFader
        {
            /// <summary>
            /// Exposes the protected knob rectangle, so the test can press on the knob itself.
            /// </summary>
            public Rectangle Knob { get { return Fader; } }
            public void Down(int x, int y) { OnMouseDown(Left(x, y)); }
            public void Move(int x, int y) { OnMouseMove(Left(x, y)); }
        }

        [Fact]
        public void PictureBoxFaderDragGivesValueInRangeAndBack()
        {
            DragFader f = new DragFader();
            var got = new List<Tuple<int, float>>();
            f.ValueChange += (code, v) => got.Add(Tuple.Create(code, v));
            using (Host(f))
            {
                f.Size = new Size(80, 152);
                f.Code = 3;
                f.SetMaxMin(6f, -40f, 0.1f, "6dB", "-40dB");
                f.Value = 0f;
                f.ReDraw();
                // The knob's centre, taken after ReDraw has placed it for the value 0.
                Point c = new Point(f.Knob.X + f.Knob.Width / 2, f.Knob.Y + f.Knob.Height / 2);
                f.Down(c.X, c.Y);
                // A drag far above the track clamps to the maximum of 6 and reports it with Code
                // 3.
                f.Move(c.X, c.Y - 1000);
                Assert.Equal(6f, f.Value);
                Assert.Equal(Tuple.Create(3, 6f), got.Last());
                // A drag far below the track clamps to the minimum of -40.
                f.Move(c.X, c.Y + 1000);
                Assert.Equal(-40f, f.Value);
                f.Move(c.X, c.Y);
                // Returning to the press point gives a value within 0.6 of the starting 0, not
                // exactly 0, and that value is the one reported.
                Assert.InRange(f.Value, -0.6f, 0.6f);
                Assert.Equal(f.Value, got.Last().Item2);

                // A press off the knob starts no drag.
                int n = got.Count;
                // A press 5 pixels below the knob, followed by a move, reports nothing.
                f.Down(c.X, f.Knob.Bottom + 5);
                f.Move(c.X, 0);
                Assert.Equal(n, got.Count);
            }
        }

        [Fact]
        public void PictureBoxFaderGainMovesOnlyOnItsArrowKeys()
        {
            PictureBoxFaderGain gain = new PictureBoxFaderGain { MinimumSize = new Size(113, 250) };
            gain.SetMaxMin(6f, -40f, 0.1f, 0, "{0:0.#}{1}", "dB", "dB");
            var got = new List<float>();
            // ValueChange is assigned as a delegate with four arguments; only the value is
            // recorded.
            gain.ValueChange = (g, ch, code, v) => got.Add(v);
            using (Host(gain))
            {
                // A value typed in an entry box stays while another key is pressed.
                gain.Value = -3.3f;
                // Left is not one of this control's arrow keys, so the value set from code stays
                // at -3.3.
                Raise(gain, "OnKeyDown", new KeyEventArgs(Keys.Left));
                Assert.Empty(got);
                Assert.Equal(-3.3f, gain.Value);
                // Down moves the knob, and both entry boxes show where it went.
                Raise(gain, "OnKeyDown", new KeyEventArgs(Keys.Down));
                Assert.Single(got);
                // The private lower entry box is read by reflection to show that it tracks the
                // knob.
                PanelBtnUion b = (PanelBtnUion)typeof(PictureBoxFaderGain).GetField("panel_B", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gain);
                Assert.Equal(got[0], b.Value);
            }
        }

        class ClickBottom : PanelBottom
        {
            /// <summary>
            /// Exposes the protected flag that is set when a press lands on the thumb.
            /// </summary>
            public bool Grabbed { get { return SliderMoved; } }
            public void Down(int x, int y) { OnMouseDown(Left(x, y)); }
        }

        [Fact]
        public void PanelBottomThumbStandsWhereATrackClickPutIt()
        {
            // Two labels give two steps, 0 and 1.
            ClickBottom p = new ClickBottom { Size = new Size(600, 80), Text = new[] { "Off", "On" } };
            using (Host(p))
            {
                p.Refresh();
                // The track runs from x 240 to 550: a click at its right end takes the last step,
                // and the thumb drawn there is grabbed by the next press.
                p.Down(550, 50);
                Assert.Equal(1, p.Value);
                // Repainted so the thumb is drawn at its new place before the second press.
                p.Refresh();
                p.Down(550, 44);
                Assert.True(p.Grabbed);
            }
        }

        [Fact]
        public void PanelFilterMakesButtonsAndReportsTheirIndex()
        {
            PanelFilter p = new PanelFilter();
            var clicks = new List<int>();
            var moves = new List<Tuple<int, bool>>();
            // The click callback also focuses the clicked button; the move callback records the
            // index and the on/off flag.
            p.SetFilterBtn(i => { clicks.Add(i); p.FocusBtn(i); }, (i, en) => moves.Add(Tuple.Create(i, en)));
            using (Host(p))
            {
                // Asking for 12 filters with all three flags set makes 15 buttons.
                p.SetFilterNum(12, true, true, true);
                Assert.Equal(15, p.CountBt);
                Assert.Equal(15, p.Controls.OfType<ButtonFilter>().Count());
                // Asking again for 2 rebuilds the strip with only two buttons.
                p.SetFilterNum(2);
                Assert.Equal(2, p.CountBt);
                ButtonFilter[] bts = p.Controls.OfType<ButtonFilter>().OrderBy(b => b.Left).ToArray();

                p.FocusBtn(1);
                Assert.True(bts[1].Focused);
                Assert.False(bts[0].Focused);
                // An index of -1 removes focus from every button.
                p.FocusBtn(-1);
                Assert.False(bts[1].Focused);

                bts[1].PerformClick();
                Assert.Equal(new[] { 1 }, clicks);

                // Dragging an unselected button selects it first, then up means on.
                Raise(bts[0], "OnMouseDown", Left(20, 30));
                // The move is 15 pixels up from the press.
                Raise(bts[0], "OnMouseMove", Left(20, 15));
                Assert.Equal(new[] { 1, 0 }, clicks);
                Assert.Equal(Tuple.Create(0, true), moves.Single());
                // Moving below the press point reports the same button as off.
                Raise(bts[0], "OnMouseMove", Left(20, 40));
                Assert.Equal(Tuple.Create(0, false), moves.Last());
            }
        }

        class ClickMute : MuteAV
        {
            public void ClickAt(int x, int y) { OnMouseClick(Left(x, y)); }
        }

        [Fact]
        public void MuteAVTurnsOverAndReportsItsChannel()
        {
            ClickMute m = new ClickMute();
            var got = new List<Tuple<int, bool>>();
            m.StatusChanged += (ch, mute) => got.Add(Tuple.Create(ch, mute));
            using (Host(m))
            {
                m.Size = new Size(112, 300);
                m.Chan = 2;
                // At size 112×300, a click near the bottom edge hits the mute button and reports
                // channel 2 as muted.
                m.ClickAt(56, 290);
                Assert.Equal(Tuple.Create(2, true), got.Single());
                // The meter turns itself over: the device page does not mirror the source channel.
                Assert.True(m.Mute);
                // A second click turns the mute back off.
                m.ClickAt(56, 290);
                Assert.Equal(Tuple.Create(2, false), got.Last());
                // Clicks on the bars, or with the button hidden, ask for nothing.
                m.ClickAt(56, 100);
                // With the button hidden, a click at the same place reports nothing, so the count
                // stays at 2.
                m.MuteVisible = false;
                m.ClickAt(56, 290);
                Assert.Equal(2, got.Count);
            }
        }

        [Fact]
        public void EveryControlPaints()
        {
            PictureBoxFilter filter = new PictureBoxFilter();
            filter.YLEn = true;
            filter.YREn = true;
            filter.YLUnit = "dB";
            filter.YRUnit = "°";
            filter.Boder = true;
            // Each graph is given its own place on the form before the curves are drawn.
            filter.Set(new Point(0, 0), new Size(600, 300));
            PictureBoxFir fir = new PictureBoxFir();
            fir.YLEn = true;
            fir.AxisMax = 8f;
            fir.AxisUnit = "mS";
            fir.Set(new Point(0, 300), new Size(600, 150));
            PictureBoxRatio ratio = new PictureBoxRatio();
            ratio.Set(new Point(0, 450), new Size(300, 200));

            PictureBoxFader fader = new PictureBoxFader();
            fader.SetMaxMin(6f, -40f, 0.1f, new float[] { 6, 0, -12, -40 }, "dB");
            PictureBoxFaderGain gain = new PictureBoxFaderGain();
            gain.MinimumSize = new Size(113, 250);
            gain.SetMaxMin(6f, -40f, 0.1f, 0, "{0:0.#}{1}", "dB", "dB");
            PanelFilter pf = new PanelFilter();
            pf.SetFilterNum(12, true, true, true);
            pf.SetBtn(3, "HS", false);
            pf.SetBtn(4, false);
            PanelFir2 pfir = new PanelFir2();
            pfir.Set("Custom", 48, null, null);
            pfir.SetRate(44100);
            MuteAV mav = new MuteAV();
            mav.SetLimit(40, 1, 200, 2);
            mav.SetSignal(12.5f, 150f);
            mav.Size = MuteAV.GetSize(new Size(200, 300));
            GroupBoxEx box = new GroupBoxEx();
            box.Text = "Delay";
            box.BorderColor = Color.Gray;
            TabControlEx1 tabs = new TabControlEx1();
            tabs.TabPages.Add("CH1");
            tabs.TabPages.Add("CH2");
            PanelBtn pb = PanelBtn.RectangleB(40, 22, UserColor.DspxCustom, null);
            pb.Text = "1";
            LabelAngle la = new LabelAngle();
            la.Text = "Taps";
            la.Rotate = RotateAngle.Angle270;

            // Default-built controls with no setup are included too, so their empty state must
            // also paint.
            Control[] all = {
                filter, fir, ratio, fader, gain, new PictureBoxFaderX(), new PanelBtnUion(), pf, pfir, mav,
                box, tabs, pb, PanelPresetCustom.RectangleB(null), new PanelPresetCustom(true), la,
                new ButtonRect(), new ButtonCheck(), new ButtonFilter(),
            };
            using (Form f = Host(all))
            {
                // Each graph is redrawn into a bitmap one pixel wider and taller than its curve
                // area.
                filter.ReDraw(new Bitmap(filter.Curve.Width + 1, filter.Curve.Height + 1));
                fir.ReDraw(new Bitmap(fir.Curve.Width + 1, fir.Curve.Height + 1));
                ratio.ReDraw(new Bitmap(ratio.Curve.Width + 1, ratio.Curve.Height + 1));
                fader.ReDraw();
                gain.ReDraw();
                f.Refresh();
                foreach (Control c in all)
                {
                    // A zero-sized control would make the Bitmap constructor throw, so each size
                    // is at least 1×1.
                    using (Bitmap bmp = new Bitmap(Math.Max(1, c.Width), Math.Max(1, c.Height)))
                        c.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                }
                RightMenu menu = new RightMenu();
                menu.Add("Copy", null);
                menu.Add("Paste", null);
                // The menu is shown at 10,10 on the form, and DoEvents lets it open before its
                // items are counted.
                menu.Show(f, new Point(10, 10));
                Application.DoEvents();
                Assert.Equal(2, menu.Items.Count);
                menu.Close();
                menu.Dispose();
            }
        }
    }
}
