/*
 * Exports the explorer's document to the given file or folder through NRDocToXmlDocConverter,
 * using the stored encoding. The constructor only stores its arguments. The override checks the
 * path, runs the conversion, and writes one outcome message.
 */
using System;
using System.Text;

using __nef2d127de37b942baad06145;

namespace XmlDocExport
{
  using IServiceProvider = System.IServiceProvider;
  internal class ExportToXmlDocCommand : ExportCommandBase {
    public ExportToXmlDocCommand(string documentName, IServiceProvider provider, 
             JalveVex.Documenter.Browser.NRDocExplorer nrdoc,
             string fileOrFolder, Encoding encoding)
      : base(documentName, "Export To XmlDoc")
    {
      this.br = provider;
      this.l = nrdoc;
      this.bs=encoding;
      this.bt = fileOrFolder;
    }
    protected override void __ndacec99a3962ee0177b9a9b8() {
      // The writer service is optional. When the provider returns null, every message below is
      // skipped, but validation and conversion still run.
      UserMessages.IOutputWriter bw = (UserMessages.IOutputWriter)br.GetService(typeof(UserMessages.IOutputWriter));
      if (PathValidator.__n2c624232cdd221771294dfbb(bt) == true) {
        // The converter receives this command as its IExportContext. Its boolean result selects
        // the success or failure message.
        if (JalveVex.Documenter.NRDocToXmlDocConverter.l(bt, l.Document, bs, (IExportContext)this)) {
          if (bw != null) {
            bw.__ndef8835bb8232160f25e131e(string.Format("{0} successfully exported to {1}.\r\n"
              , l.__neaebf7eeb58ca20405509c7f(), bt));
          }
        } else {
          if (bw != null) {
            bw.__ndef8835bb8232160f25e131e(string.Format("{0} export to {1} failed.\r\n"
              , l.__neaebf7eeb58ca20405509c7f(), bt));
          }
        }
      } else {
        // Reached without attempting any conversion.
        if (bw != null) {
          bw.__ndef8835bb8232160f25e131e(string.Format("Path: {0} is invalid.\r\n", bt));
        }

      }
    }
  }

}
