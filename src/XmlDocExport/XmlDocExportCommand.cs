/*
 * Exports the document held by an NRDocExplorer to XmlDoc as a command built on ExportCommandBase.
 * The constructor only stores the target path, encoding and service provider, and OnExecute does
 * the work: it checks the path, hands the conversion to NRDocToXmlDocConverter, and reports
 * success, failure or an invalid path to the output pane.
 */
using System;
using System.IO;
using System.Text;
using JalveVex.Utils;
using System.Windows.Forms;
namespace XmlDocExport
{
    internal class XmlDocExportCommand : ExportCommandBase
    {
        private System.IServiceProvider m_provider;
        private JalveVex.Documenter.Browser.NRDocExplorer m_doc;
        private Encoding m_encoding;
        private string m_fileOrFolder;

        public XmlDocExportCommand(string documentName, System.IServiceProvider provider,
            JalveVex.Documenter.Browser.NRDocExplorer nrdoc, string fileOrFolder, Encoding encoding)
            : base(documentName, "Export To XmlDoc")
        {
            m_provider = provider;
            m_doc = nrdoc;
            m_encoding = encoding;
            m_fileOrFolder = fileOrFolder;
        }
        protected override void OnExecute()
        {
            // GetService may return null, so every report below is guarded and silently skipped
            // when no output pane exists.
            IOutputPane output = (IOutputPane)m_provider.GetService(typeof(IOutputPane));
            if (PathUtilities.IsValidPath(m_fileOrFolder))
            {
                // The command passes itself as the last argument, and a false return is reported
                // as a failed export.
                if (JalveVex.Documenter.NRDocToXmlDocConverter.Convert(m_fileOrFolder, m_doc.Document, m_encoding, this))
                {
                    if (output != null)
                        output.ShowInfo(string.Format("{0} successfully exported to {1}.\r\n", m_doc.GetCaption(), m_fileOrFolder));
                }
                else
                {
                    if (output != null)
                        output.ShowInfo(string.Format("{0} export to {1} failed.\r\n", m_doc.GetCaption(), m_fileOrFolder));
                }
            }
            else
            {
                // An invalid path skips the converter entirely, so this command writes nothing.
                if (output != null)
                    output.ShowInfo(string.Format("Path: {0} is invalid.\r\n", m_fileOrFolder));
            }

        }
    }
}
