#region using

using System;
using System.Collections;

#endregion

namespace App.Resources
{
	/// <summary>
	/// Writes members as IL text.
	/// </summary>
    public partial class ILTextWriter : MemberDecompiler
	{
		#region Keywords
		private static string text01 = (string)StringTable.ids();
		private static string text02 = (string)StringTable.gvg();
		private static string addOnPrefix = (string)StringTable.idt();
		private static string removeOnPrefix = (string)StringTable.idu();
		private static string firePrefix = (string)StringTable.idv();
		private static string otherPrefix = (string)StringTable.idw();
		private static string text07 = (string)StringTable.gvd();
		private static string getterPrefix = (string)StringTable.idx();
		private static string setterPrefix = (string)StringTable.idy();
		private static string classConstraint = (string)StringTable.idz();
		private static string text11 = (string)StringTable.iea();
		private static string text12 = (string)StringTable.ieb();
		private static string text13 = (string)StringTable.iec();
		private static string valueTypeConstraint = (string)StringTable.ied();
		private static string text15 = (string)StringTable.iee();
		private static string text16 = (string)StringTable.ief();
		private static string text17 = (string)StringTable.ieg();
		private static string text18 = (string)StringTable.ieh();
		private static string text19 = (string)StringTable.iei();
		private static string text20 = (string)StringTable.iej();
		private static string text21 = (string)StringTable.iek();
		private static string text22 = (string)StringTable.iel();
		private static string text23 = (string)StringTable.iem();
		private static string text24 = (string)StringTable.ien();
		private static string text25 = (string)StringTable.ieo();
		private static string text26 = (string)StringTable.iep();
		private static string text27 = (string)StringTable.ieq();
		private static string text28 = (string)StringTable.ier();
		private static string text29 = (string)StringTable.ies();
		private static string text30 = (string)StringTable.iet();
		private static string text31 = (string)StringTable.ieu();
		private static string text32 = (string)StringTable.iev();
		private static string text33 = (string)StringTable.iew();
		private static string text34 = (string)StringTable.iex();
		private static string text35 = (string)StringTable.iey();
		private static string text36 = (string)StringTable.iez();
		private static string text37 = (string)StringTable.ifa();
		private static string text38 = (string)StringTable.ifb();
		private static string text39 = (string)StringTable.ifc();
		private static string text40 = (string)StringTable.ifd();
		private static string text41 = (string)StringTable.gvf();
		private static string text42 = (string)StringTable.gve();
		private static string text43 = (string)StringTable.ife();
		private static string text44 = (string)StringTable.iff();
		private static string text45 = (string)StringTable.ifg();
		private static string text46 = (string)StringTable.ifh();
		private static string text47 = (string)StringTable.ifi();
		private static string text48 = (string)StringTable.ifj();
		private static string text49 = (string)StringTable.ifk();
		private static string text50 = (string)StringTable.ifl();
		private static string text51 = (string)StringTable.iez();
		private static string text52 = (string)StringTable.iey();
		private static string text53 = (string)StringTable.ifm();
		private static string text54 = (string)StringTable.ifn();
		private static string text55 = (string)StringTable.ifo();
		private static string text56 = (string)StringTable.ifp();
		private static string text57 = (string)StringTable.ifq();
		private static string text58 = (string)StringTable.ifr();
		private static string text59 = (string)StringTable.ifs();
		private static string text60 = (string)StringTable.ift();
		private static string text61 = (string)StringTable.ifu();
		private static string text62 = (string)StringTable.ifv();
		private static string text63 = (string)StringTable.ifw();
		private static string text64 = (string)StringTable.ifx();
		private static string text65 = (string)StringTable.ify();
		private static string text66 = (string)StringTable.ifz();
		private static string text67 = (string)StringTable.iga();
		private static string text68 = (string)StringTable.igb();
		private static string text69 = (string)StringTable.igc();
		private static string text70 = (string)StringTable.igd();
		private static string text71 = (string)StringTable.ige();
		private static string text72 = (string)StringTable.igf();
		private static string text73 = (string)StringTable.igg();
		private static string text74 = (string)StringTable.igh();
		private static string text75 = (string)StringTable.igi();
		private static string text76 = (string)StringTable.igj();
		private static string text77 = (string)StringTable.igk();
		private static string text78 = (string)StringTable.igl();
		private static string text79 = (string)StringTable.igm();
		private static string text80 = (string)StringTable.ign();
		private static string text81 = (string)StringTable.igo();
		private static string text82 = (string)StringTable.gvj();
		private static string text83 = (string)StringTable.gvk();
		private static string text84 = (string)StringTable.gwh();
		private static string text85 = (string)StringTable.gwi();
		private static string text86 = (string)StringTable.gwa();
		private static string text87 = (string)StringTable.igp();
		private static string text88 = (string)StringTable.igq();
		private static string text89 = (string)StringTable.gwc();
		private static string text90 = (string)StringTable.gvm();
		private static string text91 = (string)StringTable.igr();
		private static string text92 = (string)StringTable.igs();
		private static string text93 = (string)StringTable.igt();
		private static string text94 = (string)StringTable.igu();
		private static string text95 = (string)StringTable.igv();
		private static string text96 = (string)StringTable.idn();
		private static string text97 = (string)StringTable.igw();
		private static string text98 = (string)StringTable.igx();
		#endregion

		#region Constructor
        public ILTextWriter(IEditableView output) : base(output)
		{
		}
		#endregion
        
        /// <summary>
        /// Items are handled in list order according to their runtime type. Anything that matches
        /// none of the five types is skipped without output.
        /// </summary>
        private void WriteBlocks(System.Collections.ArrayList codeTypes)
		{
			for(int i=0; i<codeTypes.Count; i++)
			{
				if( codeTypes[i] is EntryRecord)
				{
					// Only instruction writing is guarded. A failure is reported inline through
					// Output.Select with the exception message, and the loop goes on with the next
					// item. Exceptions from the block, handler and scope writers leave the method.
					try
					{
						this.WriteInstruction(codeTypes[i] as EntryRecord);
					}
					catch(Exception e)
					{
						Output.Select(string.Format( "An error has occured \\{0}", e.Message));
					}
				}
				else if( codeTypes[i] is TryBlock)
				{
					this.WriteTryBlock(codeTypes[i] as TryBlock);																	
				}
				else if( codeTypes[i] is CatchHandler)
				{
					this.WriteHandler(codeTypes[i] as CatchHandler);
				}
				else if( codeTypes[i] is FinallyHandler)
				{
					this.WriteHandler(codeTypes[i] as FinallyHandler);
				}
				else if( codeTypes[i] is NestedScope)
				{
					this.WriteScope(codeTypes[i] as NestedScope);
				}	
			}
		}

        private void WriteParameters(MethodEntity methodDef)
        {
            // A null argument list is treated like an empty one. Either case returns before
            // anything is written, so no empty parentheses appear.
            MetadataItem[] para = methodDef.GenericArguments() ?? new MetadataItem[0];

            if (para.Length == 0)
                return;

            // The output has this shape: "( \n", then the items separated by ",\n", then " \n)
            // \n".
            Output.Append("( \n");

            for (int i = 0; i < para.Length; ++i)
            {
                if (i > 0)
                {
                    Output.Append(",\n");
                }

                // A MetadataType item writes only its type name and skips the name that is
                // appended at the end of the loop.
                if ((object)para[i] is MetadataType)
                {
                    this.WriteTypeName((object)para[i] as MetadataType, false);
                    continue;
                }

                if ((object)para[i] is GenericParamItem)
                {
                    GenericParamItem referencedTypDef = (object)para[i] as GenericParamItem;
                    MetadataType[] arrayRefTypes = referencedTypDef.Constraints();

                    if(arrayRefTypes != null && arrayRefTypes.Length != 0)
                    {                        
                        for (int k = 0; k < arrayRefTypes.Length; ++k)
                        {
                            if (k > 0)
                            {
                                Output.Append(",\n");                                
                            }

                            // The special-constraint bits are tested for equality, so only a
                            // parameter with exactly one of the three flags gets a prefix. With no
                            // flag, or with a combination such as reference type plus default
                            // constructor, only the parenthesised constraint type is written.
                            System.Reflection.GenericParameterAttributes md = referencedTypDef.Attributes() & System.Reflection.GenericParameterAttributes.SpecialConstraintMask;

                            if (md == System.Reflection.GenericParameterAttributes.ReferenceTypeConstraint)
                            {
                                Output.Focus(classConstraint);
                            }
                            else if (md == System.Reflection.GenericParameterAttributes.NotNullableValueTypeConstraint)
                            {
                                Output.Focus(valueTypeConstraint);                                
                            }
                            else if (md == System.Reflection.GenericParameterAttributes.DefaultConstructorConstraint)
                            {
                                // ConstructorInfo.ConstructorName is ".ctor"; it is appended
                                // directly rather than passed to Focus.
                                Output.Append(System.Reflection.ConstructorInfo.ConstructorName);
                            }

                            Output.Append("(");
                            this.WriteTypeName(arrayRefTypes[k], false);
                            Output.Append(")");
                        }
                    }                    

                }                
                // GenericParamItem and every other item that is not a MetadataType reach this
                // line, so each must be a TableEntry or the cast throws. For a parameter T with
                // one constraint C and the reference-type flag, the item is written as
                // classConstraint, then "(C)", then "T".
                Output.Append(((TableEntry)para[i]).Name());
            }

            Output.Append(" \n) \n");
        }


		/// <summary>
		/// The position is raised once before all accessors and lowered once after them, so every
		/// accessor is written at the property's position plus one. A Refresh follows each accessor
		/// and also follows the restore.
		/// </summary>
		protected override void WriteProperty(PropertyDefinition propDef)
		{
			MethodSemanticsPair[] flags = propDef.GetMethodSemantics();
			Output.SetPosition(Output.GetPosition() + 1);
			for(int i=0; i<flags.Length; i++)
			{
                // Only Setter and Getter get a prefix; any other semantics is written without one.
                PermissionFlags info = flags[i].Semantics;
				if( info == PermissionFlags.Setter )
				{
					Output.Focus(setterPrefix);								
				}
				else if( info == PermissionFlags.Getter )
				{
					Output.Focus(getterPrefix);								
				}

				// The fourth flag is true here and false in WriteEvent; the other four flags match
				// between the two calls.
				this.WriteMethod(flags[i].Method, false, false, true, true, false);
				Output.Refresh();
			}

			Output.SetPosition(Output.GetPosition() - 1);
			Output.Refresh();
		}

		/// <summary>
		/// Unlike WriteProperty, this method raises and lowers the position around each accessor
		/// separately. Focus is called for every accessor, with an empty prefix when the semantics
		/// is none of Fire, Other, AddOn and RemoveOn.
		/// </summary>
		protected override void WriteEvent(EventDefinition eventDef)
		{
			string prefix = string.Empty;
            MethodSemanticsPair[] events = eventDef.GetMethodSemantics();
			for(int i=0; i<events.Length; i++)
			{
				// The cases append with +=, so resetting here keeps one accessor's prefix from
				// carrying into the next.
				prefix = string.Empty;

				switch(events[i].Semantics)
				{
                    case PermissionFlags.Fire:
						prefix += firePrefix;
						break;
                    case PermissionFlags.Other:
						prefix += otherPrefix;
						break;
                    case PermissionFlags.AddOn:
						prefix += addOnPrefix;
						break;
                    case PermissionFlags.RemoveOn:
						prefix += removeOnPrefix;
						break;								

				}

				Output.SetPosition(Output.GetPosition() + 1);
				Output.Focus(prefix);					
								this.WriteMethod(events[i].Method, false, false, true, false, false);
				Output.SetPosition(Output.GetPosition() - 1);
                Output.Refresh();
            }
            // A final Refresh runs after the loop, so an event with no accessors still gets one.
            Output.Refresh();
		}        

	}
}
