#region using


#endregion

namespace App.Resources
{
    /// <summary>
    /// This class keeps the non-empty file names passed as a list of file names.
    /// </summary>
    public partial class NameFilter
    {
        #region private fields

        /// <summary>
        /// Holds the names that survive the constructor's filter, in their original order.
        /// </summary>
        private string[] fileNames;
        private System.Collections.ArrayList fileList;
        private BoxedValue[] filesToProcess;
        private System.Collections.Hashtable lookup;
        private System.Collections.ArrayList typeDefIndexArray;

        #endregion
        #region constructors

        /// <summary>
        /// This constructor is used when multiple files are to be processed; empty names are skipped.
        /// </summary>
        /// <param name="files"></param>
        public NameFilter(string[] files)
        {
            // Null and empty entries are dropped, so Names can be shorter than the input array; a
            // null array itself throws.
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            for (int i = 0; i < files.Length; i++)
            {
                if (!string.IsNullOrEmpty(files[i]))
                {
                    names.Add(files[i]);
                }
            }
            fileNames = names.ToArray(typeof(string)) as string[];
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The file names that are to be processed.
        /// </summary>
        public string[] Names
        {
            get
            {

                return fileNames;
            }
        }


        
        /// <summary>
        /// This table is created only once
        /// and used thereafter.
        /// </summary>
        public System.Collections.Hashtable Lookup
        {
            get
            {
                // The table is built on first access only; after that the same instance is
                // returned.
                if (lookup == null)
                {
                    BuildInterfaceImplementationCountTable();
                }
                return lookup;
            }
        }

        #endregion
    }
}
