/*
 * Text output that gathers appended text into one string. Flush, auto-flush and object writes have
 * no effect here.
 */
namespace Decompiler
{
    public partial class OutputWriter
    {
        private partial class TextBuffer : ITextOutput
        {
            public TextBuffer()
            {
            }

            public void SetWait(bool flag)
            {
                _wait = flag;
            }

            public void Flush()
            {
            }

            /// <summary>
            /// The text is appended as given, and data plays no part in the result.
            /// </summary>
            public void AppendFormat(string text, object data)
            {
                _text += text;
            }

            public void SetAutoFlush(bool flag)
            {
            }

            public void AppendText(string text)
            {
                _text += text;
            }

            public void WriteObject(object o)
            {
            }
        }
    }
}
