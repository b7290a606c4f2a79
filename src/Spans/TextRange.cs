namespace Spans {
	/// <summary>
	/// Offset gives the start position and Length the count from there.
	/// </summary>
	public struct TextRange { //part of code represented as offset and length
		public TextRange( int Offset, int Length ) {
			this.Offset = Offset; this.Length = Length;
		}
		public int Offset;
		public int Length;
	}
}
