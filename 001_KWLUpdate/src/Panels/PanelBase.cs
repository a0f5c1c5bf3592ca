/*
 * Base of the wizard pages: a fixed start size, Next and Back events through which subscribers
 * move between pages, and helpers that create, place and add labels and buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KWL_Update
{
    // common part of the wizard panels: the Next/Back events and the layout helpers
    public class PanelBase : UserControl
    {
        public event EventHandler OnSelectionNext;
        public event EventHandler OnSelectionBack;

        public PanelBase()
        {
            // AddButton places buttons by Width and Height at call time, so derived constructors
            // get buttons laid out for 584 by 479.
            Size = new Size(584, 479);
        }

        public void ResizeToFit()
        {
            if (Parent != null)
            {
                Size = Parent.ClientSize;
            }
        }

        protected void SelectionNext()
        {
            // Without a subscriber nothing happens.
            OnSelectionNext?.Invoke(this, EventArgs.Empty);
        }

        protected void SelectionBack()
        {
            OnSelectionBack?.Invoke(this, EventArgs.Empty);
        }

        protected Label AddLabel(String text, Int32 x, Int32 y, Int32 width, Int32 height)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(x, y, width, height);
            Controls.Add(label);
            return label;
        }

        // button at the bottom right, column 0 is the rightmost
        protected Button AddButton(String text, Int32 column, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            // At 584 by 479, column 0 lands at x 479 and column 1 at x 379, both at y 434; each
            // button is 90 wide, leaving a 10 pixel gap between columns.
            button.SetBounds(Width - 105 - column * 100, Height - 45, 90, 28);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.Click += click;
            Controls.Add(button);
            return button;
        }
    }
}
