/*
 * Builds one row of controls for an electrode group inside the form's group panel, lining each
 * control up with its column label. Every edit goes through Edit, which finds the group in
 * _gui._implant.HardwareElecGroupInfo by the stored name, changes it, then calls
 * SaveTempImpInfoAndUpdateButtons. Dragging the icon moves the row up or down, while the form
 * watches LocationChanged and MouseUp. The delete and name buttons carry the group name plus a
 * form suffix in Name, and they use the form's shared click handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolsaTo;

namespace iElecGeometryGenerator
{
    public partial class ChanGeometryGui
    {
        /// <summary>
        /// One row of the window: the controls of one electrode group, under the column labels.
        /// Each edit goes into the implant's group, found again by name because the name button's
        /// dialog replaces the group object, and is saved as an undo step.
        /// </summary>
        public class ChanGeometryGuiRow : UserControl
        {
            private ChanGeometryGui _gui;
            private string _groupName;
            /// <summary>
            /// Holds the mouse Y inside the icon at the press. Each move adds the difference to
            /// Top, so the grab point stays under the cursor: pressed at Y 10, a move reported at Y
            /// 14 shifts the row 4 pixels down, and afterwards the icon reports about 10 again.
            /// </summary>
            private int _dragStartY;

            public ChanGeometryGuiRow(ElecGroupInfo elecGroupInfo, int width, ChanGeometryGui gui)
            {
                _gui = gui;
                _groupName = elecGroupInfo.Name;
                this.Font = new Font(Global.defaulPiwFontFamily, 9F);

                // drag icon: the row follows the mouse, and the form reorders the groups on mouse up
                Label dragIcon = new Label();
                dragIcon.Text = "\u2261";
                dragIcon.Font = new Font(Global.defaulPiwFontFamily, 14F);
                dragIcon.Location = new Point(0, 3);
                dragIcon.Size = new Size(22, 27);
                dragIcon.MouseEnter += gui.CursorHand;
                dragIcon.MouseLeave += gui.CursorDefault;
                dragIcon.MouseDown += (s, e) => _dragStartY = e.Y;
                dragIcon.MouseMove += (s, e) =>
                {
                    if (e.Button == MouseButtons.Left)
                        this.Top += e.Y - _dragStartY;
                };
                dragIcon.MouseUp += (s, e) => gui.DragIcon_MouseUp(this, e);
                // Fires on every drag step and on each MoveRow, so the form's handler sees the
                // row's position as it changes.
                this.LocationChanged += gui.DragIcon_LocationChanged;
                this.Controls.Add(dragIcon);
                gui.toolTip1.SetToolTip(dragIcon, "Drag to move the electrode group up or down.");

                Button deleteButton = new Button();
                deleteButton.Name = _groupName + gui._deleteButtonSuffix;
                deleteButton.Text = "X";
                deleteButton.Location = new Point(24, 3);
                deleteButton.Size = new Size(24, 27);
                deleteButton.Click += gui.DeleteButton_Click;
                this.Controls.Add(deleteButton);
                gui.toolTip1.SetToolTip(deleteButton, "Click to delete this electrode group.");

                // The controls sit under the form's column labels, wherever the form's scaling to
                // its font put them.
                Button nameButton = new Button();
                nameButton.Name = _groupName + gui._nameButtonSuffix;
                nameButton.Text = _groupName;
                nameButton.Location = new Point(52, 3);
                // The name button spans from x 52 to 8 pixels before the rows column; with that
                // column at 200, the width is 140 and the button ends at 192.
                nameButton.Size = new Size(ColumnX(gui.rowsLabel) - 60, 27);
                nameButton.Click += gui.NameButton_Click;
                this.Controls.Add(nameButton);
                gui.toolTip1.SetToolTip(nameButton, "Click to mark missing or disconnected contacts.");

                NumericUpDown rows = AddNumber(ColumnX(gui.rowsLabel), 50, elecGroupInfo.Dimensions[0], 1, 0);
                NumericUpDown cols = AddNumber(ColumnX(gui.columnsLabel), 50, elecGroupInfo.Dimensions[1], 1, 0);
                // One handler serves both boxes, so SetDimensions always gets the current rows and
                // columns together. The handlers are attached after the initial values are set, so
                // building a row triggers no edit and no undo step.
                EventHandler resize = (s, e) => Edit(g => g.SetDimensions((int)rows.Value, (int)cols.Value));
                rows.ValueChanged += resize;
                cols.ValueChanged += resize;

                AddColorButton(ColumnX(gui.colorLabel), elecGroupInfo.ImagingColor, (g, rgb) => g.ImagingColor = rgb);

                NumericUpDown spacing = AddNumber(ColumnX(gui.spacingLabel), 60, (decimal)elecGroupInfo.SpacingMm, 0, 1);
                spacing.ValueChanged += (s, e) => Edit(g => g.SpacingMm = (double)spacing.Value);

                // The width runs to 8 pixels before the waveform colour column. The selected index
                // is used as the enum value, which holds only when the members are numbered 0, 1,
                // 2 and so on in order. The first electrode's hemisphere stands for the whole
                // group.
                ComboBox hemisphere = AddCombo(ColumnX(gui.hemisphereLabel), ColumnX(gui.waveformColorLabel) - ColumnX(gui.hemisphereLabel) - 8, typeof(ElecHemLoc), (int)elecGroupInfo.Electrodes[0].CerebHemi);
                hemisphere.SelectedIndexChanged += (s, e) => Edit(g => g.SetCerebHemisphere((ElecHemLoc)hemisphere.SelectedIndex));

                AddColorButton(ColumnX(gui.waveformColorLabel), elecGroupInfo.WaveformColor, (g, rgb) => g.WaveformColor = rgb);

                ComboBox type = AddCombo(ColumnX(gui.typeLabel), ColumnX(gui.chansPerTrendLabel) - ColumnX(gui.typeLabel) - 8, typeof(ElecType), (int)elecGroupInfo.Type);
                type.SelectedIndexChanged += (s, e) => Edit(g => g.Type = (ElecType)type.SelectedIndex);

                NumericUpDown chansPerTrend = AddNumber(ColumnX(gui.chansPerTrendLabel), 50, elecGroupInfo.MaxChansPerChanList, 0, 0);
                chansPerTrend.ValueChanged += (s, e) => Edit(g => g.MaxChansPerChanList = (int)chansPerTrend.Value);
                // The row is at least the given width, and wider if the last control reaches
                // further: width 700 with chansPerTrend ending at 760 gives 768.
                this.Size = new Size(Math.Max(width, chansPerTrend.Right + 8), 33);
            }

            public void MoveRow(int x, int y)
            {
                this.Location = new Point(x, y);
                // Draws the row above any row it overlaps while it is moved.
                this.BringToFront();
            }

            private int ColumnX(Label columnLabel)
            {
                // Subtracts the panel's left edge from the label's, so a label at 260 over a panel
                // at 12 gives x 248 inside the row.
                return columnLabel.Left - _gui.grpCtrlPanel.Left;
            }

            private void Edit(Action<ElecGroupInfo> edit)
            {
                // Works on the live group in the implant's list, found again by name each time,
                // then saves the temporary copy and refreshes the buttons.
                edit(_gui._implant.HardwareElecGroupInfo[_gui.GetGroupListId(_groupName)]);
                _gui.SaveTempImpInfoAndUpdateButtons();
            }

            private NumericUpDown AddNumber(int x, int width, decimal value, decimal minimum, int decimalPlaces)
            {
                NumericUpDown number = new NumericUpDown();
                number.Location = new Point(x, 5);
                number.Size = new Size(width, 23);
                // Minimum and Maximum are set before Value because NumericUpDown throws
                // ArgumentOutOfRangeException for a value outside the range; a stored value above
                // 1000 throws here.
                number.DecimalPlaces = decimalPlaces;
                number.Minimum = minimum;
                number.Maximum = 1000;
                number.Value = value;
                this.Controls.Add(number);
                return number;
            }

            private ComboBox AddCombo(int x, int width, Type enumType, int selectedIndex)
            {
                ComboBox combo = new ComboBox();
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.Location = new Point(x, 5);
                combo.Size = new Size(width, 23);
                // Items are added before SelectedIndex is set, since the index must be below the
                // item count or the assignment throws.
                combo.Items.AddRange(Enum.GetNames(enumType));
                combo.SelectedIndex = selectedIndex;
                this.Controls.Add(combo);
                return combo;
            }

            private void AddColorButton(int x, int[] rgb, Action<ElecGroupInfo, int[]> setColor)
            {
                Button button = new Button();
                button.Location = new Point(x, 3);
                button.Size = new Size(60, 27);
                // The array must hold at least three values from 0 to 255, or Color.FromArgb
                // throws.
                button.BackColor = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                button.Click += (s, e) =>
                {
                    ColorDialog dialog = new ColorDialog();
                    dialog.Color = button.BackColor;
                    // The dialog opens on the button's current colour. On Cancel nothing changes;
                    // on OK the button and the group get the new colour together, and the group
                    // gets a fresh three-value array.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        button.BackColor = dialog.Color;
                        Edit(g => setColor(g, new int[] { dialog.Color.R, dialog.Color.G, dialog.Color.B }));
                    }
                };
                this.Controls.Add(button);
            }
        }
    }
}
