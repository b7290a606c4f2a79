#region using

using System;

#endregion

namespace App.Resources
{
	/// <summary>
	/// Base class that dispatches a member to the writer for its kind.
	/// </summary>
    public abstract partial class MemberDecompiler
	{
        protected IEditableView Output;
        private static string hostName = (string)StringTable.hgd();

#region Constructor
        public MemberDecompiler(IEditableView output)
		{            
            Output = output;            
        }	
		
#endregion
		
#region Public Methods	
        

        public virtual void DecompileMember(object member)
        {
            TableEntry type = member as TableEntry;
            // A member that is null or not a TableEntry returns before Open, so no Open and Commit
            // pair is issued for it.
            if (type == null)
            {
                return;
            }

            if (Output != null)
            {
                Output.Open();
            }

			MetadataKind category;
			
			category = type.Kind();
			
			try
			{
					
				// The cast follows the kind, not the object: when the kind and the class disagree,
				// the as cast passes null to the writer. NestedType and unlisted kinds write
				// nothing, but they still get Open and Commit.
				switch(category)
				{
					case MetadataKind.Method:
                        MethodEntity methodDef = member as MethodEntity;
                        WriteMethod(methodDef);
						break;
					case MetadataKind.Property:
						PropertyDefinition propertyDef = member as PropertyDefinition;
						WriteProperty(propertyDef);
						break;
					case MetadataKind.Event:
                        EventDefinition eventDef = member as EventDefinition;
						WriteEvent(eventDef);
						break;
					case MetadataKind.Field:
						FieldDefinition fieldDef = member as FieldDefinition;
						WriteField(fieldDef);
						break;
					case MetadataKind.Type:
						MetadataType typeDef = member as MetadataType;
						WriteType(typeDef);
						break;
					case MetadataKind.CustomAttribute:							
						CustomAttribute CADef = member as CustomAttribute;
						WriteAttribute(CADef);
						break;
					case MetadataKind.NestedType:
						break;
				}
			}
			finally
			{
                // Commit runs in finally, so it follows Open even when a writer throws. Both calls
                // are skipped when Output is null.
                if (Output != null)
				{
                    Output.Commit();
				}
			} 
		}


#endregion
#region Protected Methods		
        protected virtual void WriteMethod(MethodEntity methodDef)
        {
            
        }

        protected virtual void WriteProperty(PropertyDefinition propDef)
        {
            
        }

        protected virtual void WriteEvent(EventDefinition eventDef)
        {
            
        }

        protected virtual void WriteField(FieldDefinition fieldDef)
        {
        }

        protected virtual void WriteAttribute(CustomAttribute attribute)
        {
        }


#endregion


#region Protected Internal Methods        

        internal virtual void WriteType(MetadataType type)
        {
            this.Output.SetValue(
                ((TableEntry)type).Name(), type);
        }


#endregion

    }
}
