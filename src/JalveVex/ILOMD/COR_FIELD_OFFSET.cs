/*
 * Pairs an int offset with an int size for one field.
 */
namespace JalveVex.ILOMD {
	internal struct COR_FIELD_OFFSET {
		internal int Offset;
		internal int Size;
	}
}
