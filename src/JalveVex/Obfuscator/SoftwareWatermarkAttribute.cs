using System;

namespace JalveVex.Obfuscator {
    /// <summary>
    /// No AttributeUsage, so defaults apply: any target, once, inherited.
    /// </summary>
    class SoftwareWatermarkAttribute : Attribute {
        readonly internal string Watermark;
        internal SoftwareWatermarkAttribute(string watermark) {
            Watermark = watermark;
        }
    }
}
