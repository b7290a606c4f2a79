/*
 * Holds a parameter list, return flags, a type reference, raw marshalling bytes and an optional
 * flag. GetMarshalAsAttribute decodes the marshal bytes through BoxedValue when asked and returns
 * null when there are none. MatchesSignature compares two signatures field by field and returns
 * false at the first difference.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

namespace App.Resources
{
    public class ParameterSignature
    {
        public ParameterItem[] Parameters;
        public OptionFlags ReturnType;
        public MetadataType TypeRef;
        public byte[] MarshalInfo;
        public bool IsOptional;

        public ParameterSignature( ParameterItem[] parameters, OptionFlags returnType, MetadataType typeRef, byte[] marshalInfo, bool isOptional )
        {
            this.Parameters = parameters;
            this.MarshalInfo = marshalInfo;
            this.ReturnType = returnType;
            this.TypeRef = typeRef;
            this.IsOptional = isOptional;
        }

        #region public methods, properties
        /// <summary>
        /// The bytes are decoded again on every call, because no result is cached.
        /// </summary>
        public MarshalAsAttribute GetMarshalAsAttribute()
        {
            if( MarshalInfo == null )
                return null;
            return BoxedValue.DecodeMarshalAs( MarshalInfo );
        }
        #endregion

        /// <summary>
        /// Matches only when return flags, the optional flag, the type reference and each
        /// parameter's type all agree. Null on both sides counts as equal.
        /// MarshalInfo is not compared.
        /// </summary>
        public bool MatchesSignature(ParameterSignature other)
        {
            if ( other == null )
                return false;
            if ( this.ReturnType != other.ReturnType )
                return false;
            if ( this.IsOptional != other.IsOptional )
                return false;
            MetadataType tc = this.TypeRef;
            MetadataType tc1 = other.TypeRef;
            // Rejects the case where just one side is null. The Equals check below runs only when
            // both sides are set.
            if ( ( tc == null ) != ( tc1 == null ) )
                return false;
            if ( tc != null && tc1 != null )
            {
                if ( !tc.Equals( tc1 ) )
                    return false;
            }
            ParameterItem[] thisGenArgs = this.Parameters;
            ParameterItem[] notThisGenArgs = other.Parameters;
            if ( ( thisGenArgs == null ) != ( notThisGenArgs == null ) )
                return false;
            if ( thisGenArgs != null && notThisGenArgs != null )
            {
                if ( thisGenArgs.Length != notThisGenArgs.Length )
                    return false;
            }
            // When this side is null, the other is null too, because the one-sided case has
            // already returned. When both are present their lengths already match, so indexing
            // other's array in the loop stays in range.
            if ( thisGenArgs == null )
                return true;
            for ( int i = 0; i < thisGenArgs.Length; i++ )
            {
                // Only ParameterType() of each entry is compared. A null entry counts as having no
                // type, so two null entries match, and a null entry also matches one whose
                // ParameterType() returns null.
                MetadataType tc2 = thisGenArgs[ i ] != null ? thisGenArgs[ i ].ParameterType() : null;
                MetadataType tc3 = notThisGenArgs[ i ] != null ? notThisGenArgs[ i ].ParameterType() : null;
                if ( ( tc2 == null ) != ( tc3 == null ) )
                    return false;
                if ( tc2 != null && tc3 != null )
                {
                    if ( !tc2.Equals( tc3 ) )
                        return false;
                }
            }
            return true;
        }
    }
}
