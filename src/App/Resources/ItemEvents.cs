/*
 * Reads flags from event rows and describes IL opcodes. EventDefinition gets its answers from its
 * event attributes and from the method-semantics pairs linked to the event. OpCode is a plain
 * value filled field by field from a System.Reflection.Emit.OpCode through the explicit
 * conversion. That conversion splits the opcode value into two bytes, and GetOpCodeValue later
 * joins them back together.
 */
namespace App.Resources
{
	public partial class EventDefinition : MemberItem {
		internal EventDefinition(BoxedValue module, PeFile.MetadataReader.TableRow row, int index)
			: base(module, row, index) {
		}
		internal EventDefinition(BoxedValue module, MetadataType owner, PeFile.MetadataReader.TableRow row, int index)
			: base(module, owner, row, index) {
		}

		/// <summary>
		/// Returns true as soon as any method linked to this event by method semantics is static,
		/// and false when none is, including when no methods are linked.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool HasSpecialAccessor() {
			MethodSemanticsPair[] mode = this.GetMethodSemantics();
			for (int i = 0; i < mode.Length; i++) {
				if (mode[i].Method.IsStatic()) {
					return true;
				}
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsSpecialName()
		{
			return (GetEventAttributes() & System.Reflection.EventAttributes.SpecialName) != 0;
		}
	}
	public struct OpCode
	{
		internal string Name;
		internal System.Reflection.Emit.StackBehaviour StackBehaviourPop;
		internal System.Reflection.Emit.StackBehaviour StackBehaviourPush;
		internal System.Reflection.Emit.OperandType OperandType;
		internal System.Reflection.Emit.OpCodeType OpCodeType;
		internal int Size;
		/// <summary>
		/// Holds the high byte for two-byte opcodes and 0xFF for one-byte opcodes; in the one-byte
		/// case Size tells GetOpCodeValue to ignore it.
		/// </summary>
		internal byte Byte1;
		internal byte Byte2;
		internal System.Reflection.Emit.FlowControl FlowControl;
		internal bool IsPseudo;
		/// <summary>
		/// Holds the opcode value as an unsigned 16-bit number, so a two-byte value stays positive.
		/// </summary>
		internal int Code;

		internal OpCode(string name, System.Reflection.Emit.StackBehaviour sp_in, System.Reflection.Emit.StackBehaviour sp_rt, System.Reflection.Emit.OperandType type, System.Reflection.Emit.OpCodeType type_flg, int byt, byte b1, byte b0, System.Reflection.Emit.FlowControl type_fn, bool rs, int ind) {
			this.Name = name;
			this.StackBehaviourPop = sp_in;
			this.StackBehaviourPush = sp_rt;
			this.OperandType = type;
			this.OpCodeType = type_flg;
			this.Size = byt;
			this.Byte1 = b1;
			this.Byte2 = b0;
			this.FlowControl = type_fn;
			this.IsPseudo = rs;
			this.Code = ind;
		}

		/// <summary>
		/// A two-byte Value of 0xFE01 gives Byte1 0xFE, Byte2 0x01 and Code 65025; a one-byte Value
		/// of 0x2A gives Byte1 0xFF, Byte2 0x2A and Code 42. IsPseudo is always false on this path.
		/// </summary>
		public static explicit operator OpCode(System.Reflection.Emit.OpCode op) {
			// Single-byte opcodes keep 0xFF in Byte1, as two-byte ones keep their 0xFE prefix.
			return new OpCode(op.Name, op.StackBehaviourPop, op.StackBehaviourPush, op.OperandType, op.OpCodeType, op.Size, op.Size == 2 ? (byte)(op.Value >> 8) : (byte)255, (byte)op.Value, op.FlowControl, false, (int)(ushort)op.Value);
		}

		internal int GetCode()
		{
			return this.Code;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetSize() {
			return this.Size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public short GetOpCodeValue()
		{
			// Rebuilds the value from the two bytes, so 0xFE01 comes back as the signed short
			// -511; a one-byte opcode yields just Byte2.
			if (this.Size == 2) {
				return (short)(((int)this.Byte1 << 8) | (this.Byte2));
			}
			else {
				return this.Byte2;
			}
		}

		public override bool Equals(object obj) {
			// Equality looks only at the two opcode bytes, so the name and the other fields play
			// no part.
			if (((obj is OpCode) && (((OpCode)obj).Byte1 == this.Byte1)) && (((OpCode)obj).Byte2 == this.Byte2)) {
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
