/*
 * A zoom selector made of a borderless text box holding a percentage and a button that opens a
 * CustomDropDownPopupForm listing the standard zoom values. Text that is typed, confirmed with
 * Enter, or set through Value is normalised to "<number>%". Whenever the text differs from the
 * last reported value, PropertyChanged("Zoom") and ValueChanged both fire. SetStandardZoomValues
 * creates the popup, so it must run before the button is clicked or Enter is pressed. The border
 * is painted in BorderColor with a pen that is cached between paints.
 */
using PdfPrintingNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PdfViewerNet
{
    [DesignTimeVisible(false)]
    internal class CustomDropDown : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// This is the text last reported through the change events; Escape restores it.
        /// </summary>
        private string _lastValue = string.Empty;
        /// <summary>
        /// This is the text that represents the fit-to-page zoom. When the box shows it, the popup
        /// highlights the localized "current zoom" entry.
        /// </summary>
        private string _fitToPage;
        private CustomDropDownPopupForm _customDropDownPopupForm;
        private Color _borderColor;
        private Pen _borderPen;
        private IContainer components;
        private TextBox _textBoxValue;
        private CustomButton _btnOpenCloseDropDown;

        public CustomDropDown()
        {
            InitializeComponent();
            // The height is captured after InitializeComponent has applied the 66x28 design size,
            // so SizeChanged can restore it.
            _originalHeight = this.Height;
            FitToPage = string.Empty;
            _textBoxValue.LostFocus += OnLostFocus;
            _textBoxValue.BackColor = this.BackColor;
            _textBoxValue.Text = string.Empty;
            _textBoxValue.Location = new Point(_textBoxValue.Location.X, Helper.GetY(_textBoxValue, Height));
        }

        public string FitToPage { get => _fitToPage; set => _fitToPage = value; }

        [Category("Appearance")]
        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                // The pen is made again from the new colour on the next paint.
                if (_borderPen != null)
                {
                    _borderPen.Dispose();
                    _borderPen = null;
                }
                Invalidate();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, e);
        }
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assignments pass through SetValue, so they are normalised and may raise the change
        /// events.
        /// </summary>
        public string Value
        {
            get { return _textBoxValue.Text; }
            set { SetValue(value); }
        }

        private int _originalHeight;

        public int OriginalHeight
        {
            get { return _originalHeight; }
            set { _originalHeight = value; }
        }

        /// <summary>
        /// Strips one trailing "%", replaces anything float.TryParse rejects with "100", then
        /// appends "%". For example, "75" becomes "75%", "abc%" becomes "100%", and "" becomes
        /// "100%".
        /// </summary>
        private string FixPercent(string value)
        {
            if (value.EndsWith("%"))
                value = value.Substring(0, value.Length - 1);
            float number = 0;

            if (!float.TryParse(value, out number))
                value = "100";

            value += "%";
            return value;
        }

        /// <summary>
        /// Uses an ordinal string comparison. Setting the same text again raises nothing, while a
        /// real change updates _lastValue before both events fire.
        /// </summary>
        private void CheckLastValueChanged()
        {
            if (!_textBoxValue.Text.Equals(_lastValue))
            {
                _lastValue = _textBoxValue.Text;
                OnPropertyChanged("Zoom");
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Normalises the text when the box loses focus, writing it back only if normalisation
        /// changed it, and then reports any change.
        /// </summary>
        private void OnLostFocus(object sender, EventArgs e)
        {
            var fixedValue = FixPercent(_textBoxValue.Text);

            if (!_textBoxValue.Text.Equals(fixedValue))
            {
                _textBoxValue.Text = fixedValue;
            }
            CheckLastValueChanged();
        }

        /// <summary>
        /// Maps the localized "current zoom" label to FitToPage and the "default zoom" label to
        /// "100%", then normalises the result. With FitToPage empty, the "current zoom" label
        /// becomes "%", which FixPercent turns into "100%". value must not be null, since Equals is
        /// called on it.
        /// </summary>
        private void SetValue(string value)
        {
            var newValue = value;
            if (value.Equals(Helper.LanguageStrings[MessageHelper.PdfViewerNetCurrentZoomLevelPct]))
            {
                newValue = FitToPage;
            }

            if (value.Equals(Helper.LanguageStrings[MessageHelper.PdfViewerNetDefaultZoomLevelPct]))
            {
                newValue = "100%";
            }

            if (!newValue.EndsWith("%"))
            {
                newValue = newValue + "%";
            }
            var fixedValue = FixPercent(newValue);
            if (!newValue.Equals(fixedValue))
            {
                newValue = fixedValue;
            }
            _textBoxValue.Text = newValue;
            _textBoxValue.SelectionStart = 0;
            CheckLastValueChanged();
        }

        protected void OnValueChanged(EventArgs e)
        {
            EventHandler handler = this.ValueChanged;
            if (handler != null) handler(this, e);
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Does a linear search of the popup's item controls by exact Text and returns -1 when
        /// nothing matches. The popup must already exist.
        /// </summary>
        private int IndexOfItem(string value)
        {
            for (var iterator = 0; iterator < _customDropDownPopupForm.Items.Controls.Count; iterator++)
            {
                if (_customDropDownPopupForm.Items.Controls[iterator].Text.Equals(value))
                {
                    return iterator;
                }
            }
            return -1;
        }

        /// <summary>
        /// The pen is created lazily; the rectangle is inset by one pixel so the right and bottom
        /// edges stay inside the control.
        /// </summary>
        private void CustomDropDown_Paint(object sender, PaintEventArgs e)
        {
            if (_borderPen == null)
                _borderPen = new Pen(BorderColor);
            e.Graphics.DrawRectangle(_borderPen, 0, 0, Width - 1, Height - 1);
        }
        /// <summary>
        /// Clears the text without touching _lastValue or raising any event.
        /// </summary>
        public void ResetValue()
        {
            _textBoxValue.Text = string.Empty;
        }

        /// <summary>
        /// Creates the popup once and rebuilds its items on every call. The order is each value as
        /// "&lt;n&gt;%" (current-culture formatting), a separator line, the "default zoom" entry
        /// only if 100 is in the list, and then the "current zoom" entry.
        /// </summary>
        public void SetStandardZoomValues(List<float> standardZoomValues)
        {
            if (_customDropDownPopupForm == null)
            {
                _customDropDownPopupForm = new CustomDropDownPopupForm(this, BorderColor)
                {
                    StartPosition = FormStartPosition.Manual,
                };
            }
            _customDropDownPopupForm.Items.Clear();
            foreach (var value in standardZoomValues)
            {
                _customDropDownPopupForm.Items.AddObject(value.ToString() + "%");
            }
            _customDropDownPopupForm.Items.AddLine();
            if (standardZoomValues.Contains(100))
                _customDropDownPopupForm.Items.AddObject(Helper.LanguageStrings[MessageHelper.PdfViewerNetDefaultZoomLevelPct]);
            _customDropDownPopupForm.Items.AddObject(Helper.LanguageStrings[MessageHelper.PdfViewerNetCurrentZoomLevelPct]);
        }

        private void _btnOpenCloseDropDown_MouseEnter(object sender, EventArgs e)
        {
            _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_hover;
        }

        /// <summary>
        /// A focused button keeps the hover image even after the mouse leaves.
        /// </summary>
        private void _btnOpenCloseDropDown_MouseLeave(object sender, EventArgs e)
        {
            if (!_btnOpenCloseDropDown.Focused)
            {
                _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_default;
            }
        }

        /// <summary>
        /// Refresh repaints the button immediately so keyboard focus shows at once.
        /// </summary>
        private void _btnOpenCloseDropDown_Enter(object sender, EventArgs e)
        {
            _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_hover;
            _btnOpenCloseDropDown.Refresh();
        }

        private void _btnOpenCloseDropDown_Leave(object sender, EventArgs e)
        {
            _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_default;
            _btnOpenCloseDropDown.Refresh();
        }

        /// <summary>
        /// The disabled image takes priority; re-enabling always returns to the default image.
        /// </summary>
        private void _btnOpenCloseDropDown_EnabledChanged(object sender, EventArgs e)
        {
            if (!_btnOpenCloseDropDown.Enabled)
            {
                _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_disabled;
                return;
            }
            _btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_default;
        }

        /// <summary>
        /// Places the popup one pixel below the button in screen coordinates. It preselects the
        /// matching item, treating FitToPage text as the "current zoom" entry, and clears the
        /// selection when nothing matches.
        /// </summary>
        private void _btnOpenCloseDropDown_Click(object sender, EventArgs e)
        {
            var buttonLocation = _btnOpenCloseDropDown.PointToScreen(new Point(0, 0));
            _customDropDownPopupForm.Location = new Point(buttonLocation.X, buttonLocation.Y + _btnOpenCloseDropDown.Height + 1);
            var selectedIndex = -1;
            if (_textBoxValue.Text.Equals(FitToPage))
            {
                selectedIndex = IndexOfItem(Helper.LanguageStrings[MessageHelper.PdfViewerNetCurrentZoomLevelPct]);
            }
            else
            {
                selectedIndex = IndexOfItem(_textBoxValue.Text);
            }
            if (selectedIndex != -1 && _customDropDownPopupForm.SelectedIndex != selectedIndex)
            {
                _customDropDownPopupForm.SelectedIndex = selectedIndex;
            }
            if (selectedIndex == -1)
            {
                _customDropDownPopupForm.Deselect();
            }
            _customDropDownPopupForm.Show();
        }

        /// <summary>
        /// On Enter, the text is normalised. A value not found in the list is clamped between the
        /// first item and the item three from the end, which is the last standard value when 100 is
        /// in the list. For example, with 10% to 400% listed, "1000" becomes "400%". Handled
        /// suppresses the keystroke. On Escape, the box reverts to _lastValue without raising
        /// events.
        /// </summary>
        private void _textBoxValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                string newText = FixPercent(_textBoxValue.Text);

                if (IndexOfItem(newText) == -1)
                {
                    var minValue = _customDropDownPopupForm.Items.Controls[0].Text;
                    var minValueFloat = float.Parse(minValue.Replace("%", string.Empty));
                    var value = float.Parse(newText.Replace("%", string.Empty));

                    if (value < minValueFloat)
                    {
                        newText = minValue;
                    }
                    else
                    {
                        var maxValue = _customDropDownPopupForm.Items.Controls[_customDropDownPopupForm.Items.Controls.Count - 3].Text;
                        var maxValueFloat = float.Parse(maxValue.Replace("%", string.Empty));
                        if (value > maxValueFloat)
                        {
                            newText = maxValue;
                        }
                    }
                }

                _textBoxValue.Text = newText;
                CheckLastValueChanged();
                e.Handled = true;
            }

            if (e.KeyChar == (char)Keys.Escape)
            {
                _textBoxValue.Text = _lastValue;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Helper.RestoreOriginalHeightIfWPF is given the height captured at construction.
        /// </summary>
        private void CustomDropDown_SizeChanged(object sender, EventArgs e)
        {
            Helper.RestoreOriginalHeightIfWPF(this, _originalHeight);
        }

        private void CustomDropDown_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The popup form and the border pen are not held in components, so they are disposed here
        /// explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (_customDropDownPopupForm != null)
                    _customDropDownPopupForm.Dispose();
                if (_borderPen != null)
                    _borderPen.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places a 47-wide text box at (2,7) and a 16x16 button at (48,5) anchored to the right,
        /// and wires up every event handler used above.
        /// </summary>
        private void InitializeComponent()
        {
            this._textBoxValue = new System.Windows.Forms.TextBox();
            this._btnOpenCloseDropDown = new PdfViewerNet.CustomButton();
            this.SuspendLayout();
            // 
            // _textBoxValue
            // 
            this._textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxValue.BackColor = System.Drawing.SystemColors.Window;
            this._textBoxValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textBoxValue.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBoxValue.Location = new System.Drawing.Point(2, 7);
            this._textBoxValue.Margin = new System.Windows.Forms.Padding(0);
            this._textBoxValue.Name = nameof(_textBoxValue);
            this._textBoxValue.Size = new System.Drawing.Size(47, 20);
            this._textBoxValue.TabIndex = 0;
            this._textBoxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._textBoxValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._textBoxValue_KeyPress);
            // 
            // _btnOpenCloseDropDown
            // 
            this._btnOpenCloseDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOpenCloseDropDown.BackColor = System.Drawing.Color.White;
            this._btnOpenCloseDropDown.BackgroundImage = PdfPrintingNet.Properties.Resources.select_default;
            this._btnOpenCloseDropDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnOpenCloseDropDown.FlatAppearance.BorderSize = 0;
            this._btnOpenCloseDropDown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this._btnOpenCloseDropDown.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this._btnOpenCloseDropDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnOpenCloseDropDown.ForeColor = System.Drawing.SystemColors.ControlLight;
            this._btnOpenCloseDropDown.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._btnOpenCloseDropDown.Location = new System.Drawing.Point(48, 5);
            this._btnOpenCloseDropDown.Margin = new System.Windows.Forms.Padding(0);
            this._btnOpenCloseDropDown.Name = nameof(_btnOpenCloseDropDown);
            this._btnOpenCloseDropDown.Size = new System.Drawing.Size(16, 16);
            this._btnOpenCloseDropDown.TabIndex = 1;
            this._btnOpenCloseDropDown.UseVisualStyleBackColor = false;
            this._btnOpenCloseDropDown.EnabledChanged += new System.EventHandler(this._btnOpenCloseDropDown_EnabledChanged);
            this._btnOpenCloseDropDown.Click += new System.EventHandler(this._btnOpenCloseDropDown_Click);
            this._btnOpenCloseDropDown.Enter += new System.EventHandler(this._btnOpenCloseDropDown_Enter);
            this._btnOpenCloseDropDown.Leave += new System.EventHandler(this._btnOpenCloseDropDown_Leave);
            this._btnOpenCloseDropDown.MouseEnter += new System.EventHandler(this._btnOpenCloseDropDown_MouseEnter);
            this._btnOpenCloseDropDown.MouseLeave += new System.EventHandler(this._btnOpenCloseDropDown_MouseLeave);
            // 
            // CustomDropDown
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._btnOpenCloseDropDown);
            this.Controls.Add(this._textBoxValue);
            this.Name = nameof(CustomDropDown);
            this.Size = new System.Drawing.Size(66, 28);
            this.Load += new System.EventHandler(this.CustomDropDown_Load);
            this.SizeChanged += new System.EventHandler(this.CustomDropDown_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CustomDropDown_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
