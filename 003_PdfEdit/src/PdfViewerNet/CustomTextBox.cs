/*
 * A white user control holds a borderless, centred text box and paints its own one-pixel border in
 * BorderColor. Typed text is committed only when the box loses focus or Return is pressed. A
 * commit updates the stored value and raises PropertyChanged for "Value" and then ValueChanged,
 * but only if the text differs from the last committed value. Escape puts back the last committed
 * text. The height read right after initialisation is kept in originalHeight, and the designer's
 * SizeChanged handler passes it to a helper.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;

namespace PdfViewerNet
{
    [DesignTimeVisible(false)]
    internal partial class CustomTextBox : System.Windows.Forms.UserControl, INotifyPropertyChanged
    {
        private System.Windows.Forms.TextBox valueTB;

        private Color     borderColor  = Color.Empty;
        private Pen       borderPen;

        private string originalValue  = string.Empty;
        public CustomTextBox()
        {
            InitializeComponent();
            // This is read after InitializeComponent, so it holds the designed height (28 unless
            // the designer size is changed).
            originalHeight = Height;
            this.valueTB.LostFocus += ( (sender, e) => this.HandleValueChanged() );
            this.valueTB.PreviewKeyDown += OnPreviewKeyDownTB;

            // without this, we see a weird shadow around the text box when using WPF
            valueTB.BackColor  = this.BackColor;

            // recenter the text box vertically
            valueTB.Location = new System.Drawing.Point(valueTB.Location.X, Helper.GetY(valueTB, Height));
        }

        [System.ComponentModel.Category("Appearance")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                // The pen is made again from the new colour on the next paint.
                if (borderPen != null)
                {
                    borderPen.Dispose();
                    borderPen = null;
                }
                Invalidate();
            }
        }


        public TextBox TextBox
        {
            get
            {
                return valueTB;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, args);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void OnValueChanged(EventArgs args)
        {
            EventHandler handler = ValueChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public event EventHandler ValueChanged;

        private void OnPreviewKeyDownTB(Object sender, PreviewKeyDownEventArgs e)
        {
           
        }

        private void OnLostFocusTB(object sender, System.EventArgs e)
        {
            HandleValueChanged();
        }

        private void HandleValueChanged()
        {
            // Comparing with the last committed text stops a second event when Return is followed
            // by focus loss with no new typing.
            if (!valueTB.Text.Equals(originalValue))
            {
                // The stored value is updated before the events are raised, so handlers see the
                // new text as the committed value.
                originalValue = valueTB.Text;
                OnPropertyChanged("Value");
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// get/set the TextBox control's displayed text
        /// </summary>
        public string Value
        {
            get
            {
                return valueTB.Text;
            }
            set
            {
                valueTB.Text = value;
                // Updating the committed value as well means a value set in code raises no
                // ValueChanged on later focus loss.
                originalValue = value;
            }
        }

        protected void DrawBorder(object sender, PaintEventArgs pe)
        {
            // Draws the border with a color that you can set.
            if (borderPen == null)
            {
                // The pen is built from the colour at first paint and again after BorderColor
                // changes.
                borderPen = new Pen(BorderColor);
            }
            
            // The rectangle is one pixel smaller than the control because a 1-pixel pen covers
            // width+1 pixels; a 108×28 control draws from (0,0) to (107,27).
            pe.Graphics.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
        }

        private void OnKeyPressTB(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char) Keys.Return)
            {
                HandleValueChanged();
                // Marking the key handled keeps Return from being passed on to the text box.
                e.Handled = true;
            }
            if (e.KeyChar == (char) Keys.Escape)
            {
                // Reverting raises no events, because the text now equals the committed value
                // again.
                valueTB.Text = originalValue;
                e.Handled = true;
            }
        }

        private int originalHeight;
        public int OriginalHeight { get { return originalHeight; } set { originalHeight = value; } }
    }
}
