using JalveVex.ILOMD;

namespace App.Resources
{
    public partial class BoxedValue
    {
        /// <summary>
        /// How the reader checks the files it opens.
        /// </summary>
        internal sealed class Settings
        {
            /// <summary>
            /// Opens files without running the validators.
            /// </summary>
            internal bool SkipPeValidation;

            /// <summary>
            /// Where the validators write each fault as a line; with none, files open unchecked.
            /// </summary>
            internal IILOMessages Messages;
        }

        internal static readonly Settings RuntimeSettings = new Settings();

        /// <summary>
        /// Checks the file's PE headers before it is opened; true when they pass, or when nothing
        /// is checked.
        /// </summary>
        internal static bool ValidateHeaders(string file)
        {
            if (RuntimeSettings.SkipPeValidation || RuntimeSettings.Messages == null)
            {
                return true;
            }
            return PeValidator.ValidateFile(file, new MessageWriter(RuntimeSettings.Messages));
        }

        /// <summary>
        /// Checks each metadata table of the opened assembly, as ValidateHeaders its headers.
        /// </summary>
        internal bool ValidateMetadata()
        {
            if (RuntimeSettings.SkipPeValidation || RuntimeSettings.Messages == null)
            {
                return true;
            }
            return new MetadataValidator(this, new MessageWriter(RuntimeSettings.Messages)).Validate();
        }
    }
}
