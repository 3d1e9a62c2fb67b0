/*
 * A bordered search box for a toolbar: a borderless text box with a search or clear icon on its
 * left and previous, next and options buttons on its right. Typing text swaps the search icon for
 * the clear icon and enables previous and next. In the text box, Enter clicks next and Escape
 * clicks clear. Previous and next pass the text, plus the case and whole-word flags from a popup
 * options form, to the parent toolbar's SearchPrevious or SearchNext. The toolbar and the popup
 * are both looked up or created in the Load handler. Mouse, focus and enabled events swap each
 * button's image between its default, hover and disabled resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PdfPrintingNet.Properties;

namespace PdfViewerNet
{
    [DesignTimeVisible(false)]
    internal class CustomSearchField : UserControl
    {
        /// <summary>
        /// Used for the painted border and, on Load, for the separator colour and the popup's own
        /// border. The popup gets the colour only when it is created, so later changes do not reach
        /// it.
        /// </summary>
        private Color borderColor;

        /// <summary>
        /// Cached pen, created lazily in Paint and released in Dispose.
        /// </summary>
        private Pen borderPen;

        /// <summary>
        /// Set on Load only when the parent is a CustomToolbar; while null, previous and next
        /// clicks do nothing.
        /// </summary>
        private CustomToolbar customToolbar;

        /// <summary>
        /// Created once on Load and reused for every Show; it is not in components, so Dispose
        /// releases it explicitly.
        /// </summary>
        private CustomSearchOptionsPopupForm customSearchOptionsPopup;

        /// <summary>
        /// Height that SizeChanged asks Helper.RestoreOriginalHeightIfWPF to restore; the
        /// constructor captures it, and OriginalHeight can replace it.
        /// </summary>
        private int originalHeight;

        /// <summary>
        /// Matches the 16x16 size that InitializeComponent gives each image button.
        /// </summary>
        private int originalButtonHeight = 16;

        private IContainer components;

        private TextBox searchTextBox;

        private CustomButton searchButton;

        private CustomButton previousPageButton;

        private CustomButton nextPageButton;

        private CustomButton searchOptionsButton;

        private CustomSeparator customSeparator;

        /// <summary>
        /// Placed at the same spot as searchButton (4, 6), and TextChanged keeps exactly one of the
        /// two visible.
        /// </summary>
        private CustomButton cancelButton;

        /// <summary>
        /// Accesses the value of the member variable originalHeight
        /// </summary>
        public int OriginalHeight
        {
            get
            {
                return this.originalHeight;
            }
            set
            {
                this.originalHeight = value;
            }
        }

        /// <summary>
        /// Accesses the value of member variable borderColor
        /// </summary>
        [Category("Appearance")]
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
                // The pen is made again from the new colour on the next paint.
                if (borderPen != null)
                {
                    borderPen.Dispose();
                    borderPen = null;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomSearchField()
        {
            this.InitializeComponent();
            // Read after InitializeComponent has applied the 280x29 designer size.
            this.originalHeight = this.Height;
            // The text box starts empty, so neither search direction is usable yet; setting
            // Enabled false also fires EnabledChanged, which swaps in the disabled images.
            this.previousPageButton.Enabled = false;
            this.nextPageButton.Enabled = false;
            this.searchTextBox.BackColor = this.BackColor;
            this.searchTextBox.Location = new Point(this.searchTextBox.Location.X, Helper.GetY(this.searchTextBox, this.Height));
        }

        /// <summary>
        /// Selects the searchField for user to start entering text into the search field
        /// </summary>
        public void SelectSearchField()
        {
            this.searchTextBox.Focus();
        }

        /// <summary>
        /// Width - 1 and Height - 1 are needed because a one-pixel pen draws one pixel past the
        /// given size: at 280x29 the border runs from (0,0) to (279,28), inside the control.
        /// </summary>
        private void CustomSearchField_Paint(object sender, PaintEventArgs e)
        {
            // The pen is made on first paint and again after BorderColor changes.
            if (borderPen == null)
            {
                borderPen = new Pen(BorderColor);
            }
            e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
        }

        private void SearchButton_MouseEnter(object sender, EventArgs e)
        {
            this.searchButton.BackgroundImage = Resources.search_hover;
        }

        /// <summary>
        /// While the button has keyboard focus the hover image stays, so focus remains visible; the
        /// Leave handler restores the default image.
        /// </summary>
        private void SearchButton_MouseLeave(object sender, EventArgs e)
        {
            if (!this.searchButton.Focused)
            {
                this.searchButton.BackgroundImage = Resources.search_default;
            }
        }

        private void PreviousPageButton_MouseEnter(object sender, EventArgs e)
        {
            this.previousPageButton.BackgroundImage = Resources.previousfind_hover;
        }

        private void PreviousPageButton_MouseLeave(object sender, EventArgs e)
        {
            if (!this.previousPageButton.Focused)
            {
                this.previousPageButton.BackgroundImage = Resources.previousfind_default;
            }
        }

        private void nextPageButton_MouseEnter(object sender, EventArgs e)
        {
            this.nextPageButton.BackgroundImage = Resources.nextfind_hover;
        }

        private void NextPageButton_MouseLeave(object sender, EventArgs e)
        {
            if (!this.nextPageButton.Focused)
            {
                this.nextPageButton.BackgroundImage = Resources.nextfind_default;
            }
        }

        private void SearchOptionsButton_MouseEnter(object sender, EventArgs e)
        {
            this.searchOptionsButton.BackgroundImage = Resources.options_hover;
        }

        private void SearchOptionsButton_MouseLeave(object sender, EventArgs e)
        {
            if (!this.searchOptionsButton.Focused)
            {
                this.searchOptionsButton.BackgroundImage = Resources.options_default;
            }
        }

        private void CancelButton_MouseEnter(object sender, EventArgs e)
        {
            this.cancelButton.BackgroundImage = Resources.cancel_hover;
        }

        private void CancelButton_MouseLeave(object sender, EventArgs e)
        {
            if (!this.cancelButton.Focused)
            {
                this.cancelButton.BackgroundImage = Resources.cancel_default;
            }
        }

        /// <summary>
        /// The enabled state alone picks the image, so an enabled button always returns to the
        /// default image, not the hover one.
        /// </summary>
        private void CancelButton_EnabledChanged(object sender, EventArgs e)
        {
            if (!this.cancelButton.Enabled)
            {
                this.cancelButton.BackgroundImage = Resources.cancel_disabled;
            }
            else
            {
                this.cancelButton.BackgroundImage = Resources.cancel_default;
            }
        }

        private void PreviousPageButton_EnabledChanged(object sender, EventArgs e)
        {
            if (!this.previousPageButton.Enabled)
            {
                this.previousPageButton.BackgroundImage = Resources.previousfind_disabled;
            }
            else
            {
                this.previousPageButton.BackgroundImage = Resources.previousfind_default;
            }
        }

        private void SearchOptionsButton_EnabledChanged(object sender, EventArgs e)
        {
            if (!this.searchOptionsButton.Enabled)
            {
                this.searchOptionsButton.BackgroundImage = Resources.options_disabled;
            }
            else
            {
                this.searchOptionsButton.BackgroundImage = Resources.options_default;
            }
        }

        /// <summary>
        /// Empty text shows the search icon and disables both directions. Typing "a" hides the
        /// search icon, shows the clear icon in the same spot, and enables previous and next.
        /// Clearing the text reverses all four steps.
        /// </summary>
        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            bool hasText = !string.IsNullOrEmpty(this.searchTextBox.Text);
            this.cancelButton.Visible = hasText;
            this.searchButton.Visible = !hasText;
            this.previousPageButton.Enabled = hasText;
            this.nextPageButton.Enabled = hasText;
        }

        /// <summary>
        /// Positions the right position for the search options popup and shows it
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void SearchOptionsButton_Click(object sender, EventArgs e)
        {
            // Screen coordinates are needed because the popup is a separate top-level form. With
            // the control at screen (100, 50) and height 29, the popup opens at (100, 80), one
            // pixel below the bottom edge. The popup hides itself when it loses activation.
            var upperLeft = PointToScreen(new Point(0, 0)); // Converts from local control position to Screen Position
            customSearchOptionsPopup.Location = new Point(upperLeft.X, upperLeft.Y + Height + 1);
            customSearchOptionsPopup.Show();
        }

        /// <summary>
        /// Refresh repaints at once, so the default image replaces the focus image as soon as focus
        /// moves away.
        /// </summary>
        private void SearchButton_Leave(object sender, EventArgs e)
        {
            this.searchButton.BackgroundImage = Resources.search_default;
            searchButton.Refresh();
        }

        private void cancelButton_Leave(object sender, EventArgs e)
        {
            this.cancelButton.BackgroundImage = Resources.cancel_default;
            cancelButton.Refresh();
        }

        private void previousPageButton_Leave(object sender, EventArgs e)
        {            
            this.previousPageButton.BackgroundImage = Resources.previousfind_default;
            previousPageButton.Refresh();
        }

        private void NextPageButton_Leave(object sender, EventArgs e)
        {
            this.nextPageButton.BackgroundImage = Resources.nextfind_default;
            nextPageButton.Refresh();
        }

        private void cancelButton_Enter(object sender, EventArgs e)
        {
            this.cancelButton.BackgroundImage = Resources.cancel_hover;
            cancelButton.Refresh();
        }

        private void searchOptionsButton_Enter(object sender, EventArgs e)
        {
            searchOptionsButton.BackgroundImage = Resources.options_hover;
            searchOptionsButton.Refresh();
        }

        private void SearchOptionsButton_Leave(object sender, EventArgs e)
        {
            searchOptionsButton.BackgroundImage = Resources.options_default;
            searchOptionsButton.Refresh();
        }

        /// <summary>
        /// Resets search text box and control buttons
        /// </summary>
        public void ResetSearch()
        {
            // Clears the text as the clear button does, also while the field is hidden or
            // disabled, when a click is ignored; TextChanged updates the buttons.
            this.searchTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Searches next
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void nextPageButton_Click(object sender, EventArgs e)
        {
            // No toolbar parent was found on Load, so there is nothing to search.
            if (customToolbar == null)
            {
                return;
            }
            // The option flags are read at click time, so changes made in the popup apply to the
            // next search.
            customToolbar.SearchNext(searchTextBox.Text, customSearchOptionsPopup.IsCaseSensitive, customSearchOptionsPopup.WholeWordOnly);
        }

        /// <summary>
        /// Attached to the text box's KeyPress. Enter and Escape go through PerformClick, so they
        /// follow the same path as clicking next or clear. Handled stops the text box from
        /// processing the key itself.
        /// </summary>
        private void CustomSearchField_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Invokes nextPageButton_Click when enter key is pressed inside the searchField
            if (e.KeyChar == '\r')
            {
                nextPageButton.PerformClick();
                e.Handled = true;
            }

            // Clicks the cancel button when esc key is pressed inside the searchField
            if(e.KeyChar == (char)Keys.Escape)
            {
                cancelButton.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each SizeChanged handler passes the control and its stored height to
        /// Helper.RestoreOriginalHeightIfWPF, which decides whether to undo the resize.
        /// </summary>
        private void CustomSearchField_SizeChanged(object sender, EventArgs e)
        {      
            Helper.RestoreOriginalHeightIfWPF(this, originalHeight);
        }

        private void previousPageButton_SizeChanged(object sender, EventArgs e)
        {
            Helper.RestoreOriginalHeightIfWPF(previousPageButton, originalButtonHeight);
        }

        private void nextPageButton_SizeChanged(object sender, EventArgs e)
        {
            Helper.RestoreOriginalHeightIfWPF(nextPageButton, originalButtonHeight);
        }

        /// <summary>
        /// Restores the original height of the search button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void searchButton_SizeChanged(object sender, EventArgs e)
        {
            Helper.RestoreOriginalHeightIfWPF(searchButton, originalButtonHeight);
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">If true, disposes all resources held by any component</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when the designer created it; the popup and pen are
            // owned here and released separately.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (customSearchOptionsPopup != null)
                    customSearchOptionsPopup.Dispose();
                if (borderPen != null)
                    borderPen.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and wires their events. Several handlers are lambdas here
        /// rather than methods: the previous click, the search and cancel clicks, some Enter and
        /// EnabledChanged handlers, and the Load handler, which finds the toolbar, creates the
        /// popup and colours the separators. The search and cancel buttons share TabIndex 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.searchTextBox = new TextBox();
            this.customSeparator = new CustomSeparator();
            this.searchOptionsButton = new CustomButton();
            this.nextPageButton = new CustomButton();
            this.previousPageButton = new CustomButton();
            this.searchButton = new CustomButton();
            this.cancelButton = new CustomButton();
            base.SuspendLayout();
            //
            // searchTextBox
            //
            this.searchTextBox.BackColor = SystemColors.Window;
            this.searchTextBox.BorderStyle = BorderStyle.None;
            this.searchTextBox.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.searchTextBox.Location = new Point(25, 6);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new Size(172, 20);
            this.searchTextBox.TabIndex = 1;
            this.searchTextBox.TextChanged += this.searchTextBox_TextChanged;
            this.searchTextBox.KeyPress += CustomSearchField_KeyPress;
            //
            // customSeparator1
            //
            this.customSeparator.BackColor = Color.FromArgb(203, 203, 203);
            this.customSeparator.Location = new Point(205, 2);
            this.customSeparator.Name = "customSeparator";
            this.customSeparator.Size = new Size(1, 24);
            this.customSeparator.TabIndex = 5;
            //
            // searchOptionsButton
            //
            this.searchOptionsButton.BackgroundImage = Resources.options_default;
            this.searchOptionsButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.searchOptionsButton.FlatAppearance.BorderSize = 0;
            this.searchOptionsButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.searchOptionsButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.searchOptionsButton.FlatStyle = FlatStyle.Flat;
            this.searchOptionsButton.ImageAlign = ContentAlignment.TopLeft;
            this.searchOptionsButton.Location = new Point(258, 6);
            this.searchOptionsButton.Name = "searchOptionsButton";
            this.searchOptionsButton.Size = new Size(16, 16);
            this.searchOptionsButton.TabIndex = 4;
            this.searchOptionsButton.UseVisualStyleBackColor = true;
            this.searchOptionsButton.EnabledChanged += this.SearchOptionsButton_EnabledChanged;
            this.searchOptionsButton.SizeChanged += (sender, e) => Helper.RestoreOriginalHeightIfWPF(searchOptionsButton, originalButtonHeight);
            this.searchOptionsButton.Click += this.SearchOptionsButton_Click;
            this.searchOptionsButton.Enter += new System.EventHandler(this.searchOptionsButton_Enter);
            this.searchOptionsButton.Leave += new System.EventHandler(this.SearchOptionsButton_Leave);
            this.searchOptionsButton.MouseEnter += this.SearchOptionsButton_MouseEnter;
            this.searchOptionsButton.MouseLeave += this.SearchOptionsButton_MouseLeave;
            //
            // nextPageButton
            //
            this.nextPageButton.BackgroundImage = Resources.nextfind_default;
            this.nextPageButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.nextPageButton.FlatAppearance.BorderSize = 0;
            this.nextPageButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.nextPageButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.nextPageButton.FlatStyle = FlatStyle.Flat;
            this.nextPageButton.ImageAlign = ContentAlignment.TopLeft;
            this.nextPageButton.Location = new Point(235, 6);
            this.nextPageButton.Name = "nextPageButton";
            this.nextPageButton.Size = new Size(16, 16);
            this.nextPageButton.TabIndex = 3;
            this.nextPageButton.TextAlign = ContentAlignment.TopLeft;
            this.nextPageButton.UseVisualStyleBackColor = true;
            this.nextPageButton.EnabledChanged += (sender, e) =>
            {
                if (!this.nextPageButton.Enabled)
                {
                    this.nextPageButton.BackgroundImage = Resources.nextfind_disabled;
                }
                else
                {
                    this.nextPageButton.BackgroundImage = Resources.nextfind_default;
                }
            };
            this.nextPageButton.SizeChanged += this.nextPageButton_SizeChanged;
            this.nextPageButton.Click += this.nextPageButton_Click;
            this.nextPageButton.Enter += (sender, e) =>
            {
                this.nextPageButton.BackgroundImage = Resources.nextfind_hover;
                this.nextPageButton.Refresh();
            };
            this.nextPageButton.Leave += new EventHandler(this.NextPageButton_Leave);
            this.nextPageButton.MouseEnter += this.nextPageButton_MouseEnter;
            this.nextPageButton.MouseLeave += this.NextPageButton_MouseLeave;
            //
            // previousPageButton
            //
            this.previousPageButton.BackgroundImage = Resources.previousfind_default;
            this.previousPageButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.previousPageButton.FlatAppearance.BorderSize = 0;
            this.previousPageButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.previousPageButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.previousPageButton.FlatStyle = FlatStyle.Flat;
            this.previousPageButton.Location = new Point(212, 6);
            this.previousPageButton.Name = "previousPageButton";
            this.previousPageButton.Size = new Size(16, 16);
            this.previousPageButton.TabIndex = 2;
            this.previousPageButton.UseVisualStyleBackColor = true;
            this.previousPageButton.EnabledChanged += this.PreviousPageButton_EnabledChanged;
            this.previousPageButton.SizeChanged += this.previousPageButton_SizeChanged;
            this.previousPageButton.Click += (sender, e) =>
            {
                if (customToolbar == null)
                {
                    return;
                }
                customToolbar.SearchPrevious(searchTextBox.Text, customSearchOptionsPopup.IsCaseSensitive, customSearchOptionsPopup.WholeWordOnly);
            };
            this.previousPageButton.Enter += (sender, e) =>
            {
                this.previousPageButton.BackgroundImage = Resources.previousfind_hover;
                this.previousPageButton.Refresh();
            };
            this.previousPageButton.Leave += new EventHandler(this.previousPageButton_Leave);
            this.previousPageButton.MouseEnter += this.PreviousPageButton_MouseEnter;
            this.previousPageButton.MouseLeave += this.PreviousPageButton_MouseLeave;
            //
            // searchButton
            //
            this.searchButton.BackgroundImage = Resources.search_default;
            this.searchButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.searchButton.FlatAppearance.BorderSize = 0;
            this.searchButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.searchButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.searchButton.FlatStyle = FlatStyle.Flat;
            this.searchButton.ImageAlign = ContentAlignment.TopLeft;
            this.searchButton.Location = new Point(4, 6);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new Size(16, 16);
            this.searchButton.TabIndex = 0;
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.EnabledChanged += (sender, e) =>
            {
                if (!this.searchButton.Enabled)
                {
                    this.searchButton.BackgroundImage = Resources.search_disabled;
                }
                else
                {
                    this.searchButton.BackgroundImage = Resources.search_default;
                }
            };
            this.searchButton.SizeChanged += this.searchButton_SizeChanged;
            this.searchButton.Click += (sender, e) => {
                this.searchTextBox.Focus();
            };
            this.searchButton.Enter += (sender, e) =>
            {
                this.searchButton.BackgroundImage = Resources.search_hover;
                this.searchButton.Refresh();
            };
            this.searchButton.Leave += new EventHandler(this.SearchButton_Leave);
            this.searchButton.MouseEnter += this.SearchButton_MouseEnter;
            this.searchButton.MouseLeave += this.SearchButton_MouseLeave;
            //
            // CancelButton
            //
            this.cancelButton.BackgroundImage = Resources.cancel_default;
            this.cancelButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.cancelButton.FlatAppearance.BorderSize = 0;
            this.cancelButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.cancelButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.cancelButton.FlatStyle = FlatStyle.Flat;
            this.cancelButton.Location = new Point(4, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(16, 16);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Visible = false;
            this.cancelButton.EnabledChanged += this.CancelButton_EnabledChanged;
            this.cancelButton.Click += (sender, e) =>
            {
                this.searchTextBox.Text = string.Empty;
            };
            this.cancelButton.Enter += new System.EventHandler(this.cancelButton_Enter);
            this.cancelButton.Leave += new System.EventHandler(this.cancelButton_Leave);
            this.cancelButton.MouseEnter += this.CancelButton_MouseEnter;
            this.cancelButton.MouseLeave += this.CancelButton_MouseLeave;
            //
            // CustomSearchField
            //
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.customSeparator);
            this.Controls.Add(this.searchOptionsButton);
            this.Controls.Add(this.nextPageButton);
            this.Controls.Add(this.previousPageButton);
            this.Controls.Add(this.searchTextBox);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "CustomSearchField";
            this.Size = new Size(280, 29);
            this.Load += delegate
            {
                if (customToolbar == null)
                {
                    if (Parent is CustomToolbar)
                    {
                        customToolbar = Parent as CustomToolbar;
                    }
                }
                if (customSearchOptionsPopup == null)
                {
                    customSearchOptionsPopup = new CustomSearchOptionsPopupForm(BorderColor); // Caching custom search options popup
                    customSearchOptionsPopup.StartPosition = FormStartPosition.Manual;
                }
                foreach (Control control in Controls)
                {
                    if (control is CustomSeparator)
                    {
                        ((CustomSeparator)control).BackColor = this.BorderColor;
                    }
                }
            };
            this.SizeChanged += this.CustomSearchField_SizeChanged;
            this.Paint += this.CustomSearchField_Paint;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
