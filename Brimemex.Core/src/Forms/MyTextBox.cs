using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// TextBox that also raises DelayedTextChanged once, when the text has stopped changing for
    /// DelayedTextChangedTimeout milliseconds. Each TextChanged restarts the wait.
    /// </summary>
    public class MyTextBox : TextBox
    {
        private readonly Timer delayTimer;

        public event EventHandler DelayedTextChanged;

        public MyTextBox()
        {
            this.delayTimer = new Timer();
            this.delayTimer.Interval = 500;
            this.delayTimer.Tick += new EventHandler(this.delayTimer_Tick);
        }

        /// <summary>
        /// Pause in milliseconds after the last change before DelayedTextChanged is raised.
        /// </summary>
        [DefaultValue(500)]
        public int DelayedTextChangedTimeout
        {
            get { return this.delayTimer.Interval; }
            set { this.delayTimer.Interval = Math.Max(1, value); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.delayTimer.Stop();
            this.delayTimer.Start();
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            this.delayTimer.Stop();
            this.DelayedTextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.delayTimer.Stop();
                this.delayTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
