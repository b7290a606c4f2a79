/*
 * Node holding a current BinaryEntry, read in by Populate and written by Serialize to a
 * BinaryWriter.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.IO;

    #endregion


    interface IBinaryNode {
		[System.Runtime.CompilerServices.SpecialName]
		BinaryEntry GetCurrent();

		[System.Runtime.CompilerServices.SpecialName]
		void SetCurrent(BinaryEntry _);
		/// <summary>
		/// The Func turns a long into a BinaryEntry.
		/// </summary>
		void Populate(BinaryContext _, int _1, Func<long, BinaryEntry> _2);
        void Serialize(BinaryContext _, int _1, BinaryWriter _2);
    }
}
