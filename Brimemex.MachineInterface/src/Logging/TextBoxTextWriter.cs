/*
 * Lets text written through a TextWriter, such as Console output, reach a TextBox; every write
 * funnels into Write(string).
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Brimemex.MachineInterface.Logging
{
    /// <summary>A TextWriter (Console.Out while an upload runs) that appends to a TextBox from any thread.</summary>
    public sealed class TextBoxTextWriter : TextWriter
    {
        private readonly TextBox _textBox;

        public TextBoxTextWriter(TextBox textBox)
        {
            _textBox = textBox;
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value) => Write(value.ToString());

        public override void Write(string value)
        {
            if (string.IsNullOrEmpty(value) || _textBox.IsDisposed)
                return;
            try
            {
                // BeginInvoke queues the append on the UI thread and returns at once, so a writing
                // thread never waits. An InvalidOperationException, such as the one raised when
                // the box has no window handle, is swallowed so that logging cannot stop the
                // caller.
                if (_textBox.InvokeRequired)
                    _textBox.BeginInvoke(new Action(() => _textBox.AppendText(value)));
                else
                    _textBox.AppendText(value);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public override void WriteLine(string value) => Write(value + Environment.NewLine);
    }
}
