/*
 * Host for views: it activates, binds objects, registers INodes, flushes and closes, and offers
 * text, children, messages, fonts, colour, cursor, status, logging and adding or removing
 * controls.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.Windows.Forms;
    using JalveVex.ILOMD;


    #endregion

    public interface IViewHost {
        void Activate();
        void Bind(object _);
        void Register(INode _);

        void Flush();


        object GetValue();
        object GetState();
		
		
		string GetText();



		TreeNode[] GetChildren();



		[System.Runtime.CompilerServices.SpecialName]
		IILOMessages GetMessages();


		/// <summary>
		/// The argument is ref, so a call can replace the caller's string.
		/// </summary>
		bool TryResolve(ref string _);


		/// <summary>
		/// The third argument is ref, so the resolved string comes back through it.
		/// </summary>
		bool TryResolve(string _, string _1, ref string _2);

		/// <summary>
		/// TryParse and TryRead return their string through out, which the language requires to be
		/// assigned even when the result is false.
		/// </summary>
		bool TryParse(string _, out string _1);

		bool TryRead(out string _);
        string[] GetNamesFor(string _);
        string[] ListNames();

		void Close();

		void Log(string _);
        void ReportError(Exception _);

		[System.Runtime.CompilerServices.SpecialName]
		Cursor GetCursor();

		[System.Runtime.CompilerServices.SpecialName]
        void SetCursor(Cursor _);

		void SetStatus(string _);


		void Show();


		System.Drawing.Font GetFont();
		System.Drawing.Font GetHeaderFont();
		System.Drawing.Color GetColor();


		void AddControl(Control _);
		void RemoveControl(Control _);
        [System.Runtime.CompilerServices.SpecialName]
        LookAndFeel GetLookAndFeel();
    
    }
}
