/*
 * Progress page with a bar for the current step, a bar for the whole update, and a list of step
 * texts that keeps its newest entry in view; callers push every value through three methods.
 */
using System;
using System.Windows.Forms;

namespace KWL_Update
{
    // progress of the current step, of the whole update, and the list of steps
    public class UpdateProcessPanel : PanelBase
    {
        private ProgressBar ProgressStep = new ProgressBar();
        private ProgressBar ProgressOverall = new ProgressBar();
        private ListBox ListSteps = new ListBox();

        public UpdateProcessPanel()
        {
            AddLabel("Aktueller Schritt", 20, 20, 540, 20);
            ProgressStep.SetBounds(20, 45, 540, 23);
            AddLabel("Gesamtfortschritt", 20, 80, 540, 20);
            ProgressOverall.SetBounds(20, 105, 540, 23);
            ListSteps.SetBounds(20, 145, 540, 310);
            ProgressStep.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ProgressOverall.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ListSteps.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(ProgressStep);
            Controls.Add(ProgressOverall);
            Controls.Add(ListSteps);
        }

        /// <summary>
        /// percent must lie in the bar's default range 0 to 100, else ProgressBar throws; like all
        /// control access, this must run on the panel's UI thread.
        /// </summary>
        public void ShowStepProgres(Int32 percent)
        {
            ProgressStep.Value = percent;
        }

        public void ShowOverallProgres(Int32 percent)
        {
            ProgressOverall.Value = percent;
        }

        public void UpdateInfoItemAdd(String text)
        {
            ListSteps.Items.Add(text);
            // Scrolls to the newest entry; with 12 items TopIndex becomes 11.
            ListSteps.TopIndex = ListSteps.Items.Count - 1;
        }
    }
}
