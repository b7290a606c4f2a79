/*
 * Static helpers for assembly names and reflection: parsing and comparing assembly names and
 * public key tokens for AssemblyLocator, building display strings for types and members, reading
 * assembly attributes and manifest resources, resolving type names against loaded assemblies, and
 * finding a constructor that matches an object's public state. Most methods lock on the
 * TypeNameFormatter type object, so they run one at a time across threads. Nested calls such as
 * MemberSignature to MethodSignature to ParameterSignature to TypeName re-enter the same monitor,
 * which Monitor permits on one thread. ParseAssemblyName takes the lock only for its manual
 * fallback, and the token and name comparisons and SplitTypeAndAssembly take none.
 */
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO.Compression;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace App.Shared
{
	/// <summary>
	/// функции по работе со сборками .Net ( загруженными и не загруженными в текущий домен выполнения )
	/// </summary>
	public class TypeNameFormatter
	{
		#region public static methods

        /// <summary>
        /// Fills the buffer with the runtime's install directory and reports the number of
        /// characters written in dwlength.
        /// </summary>
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCORSystemDirectory([MarshalAs(UnmanagedType.LPWStr)] StringBuilder pbuffer, int cchBuffer, out int dwlength);

		/// <summary>
		/// делит полное имя на часть до первой запятой, стоящей вне квадратных скобок, и остаток после этой запятой.
		/// корректно обрабатывает вложенные скобки. если запятой нет, то вторая часть возвращается null
		/// </summary>
		/// <param name="fullAssemblyName"></param>
		/// <param name="complexFullAssemblyName"></param>
		/// <param name="shortFullAssemblyName"></param>
		/// <returns></returns>
        public static bool SplitTypeAndAssembly( string fullAssemblyName, out string complexFullAssemblyName, out string shortFullAssemblyName )
		{
			// Stays false only if an exception occurs, e.g. a null input throws in the foreach.
			bool ret = false;
			complexFullAssemblyName = null;
			shortFullAssemblyName = null;

			try
			{
				int pos = -1;
				int i = 0;
				int index = 0;
                foreach( char c in fullAssemblyName )
				{
					if( c == '[' )
						i++;
					else if( c == ']' )
						i--;
					else if( i == 0 )
					{
						if( c == ',' )
						{
							pos = index;
							break;
						}
					}
					index++;
				}
				complexFullAssemblyName = ( pos == -1 ) ? fullAssemblyName : fullAssemblyName.Substring( 0, pos );
				shortFullAssemblyName = ( pos == -1 ) ? null : fullAssemblyName.Substring( pos + 1 );
				ret = true;
			}
			catch
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Rebuilds what SplitNameParts produced: element 1, then the delimiter, then element 0. A
		/// null or empty element 1 gives just element 0, and a null element 0 gives just element 1.
		/// The array needs at least two elements.
		/// </summary>
		public static string JoinNameParts( string[] assemblyFullNameArray )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				string ret = string.Empty;
				if( assemblyFullNameArray[ 1 ] != null && assemblyFullNameArray[ 1 ] != string.Empty )
				{
					ret += assemblyFullNameArray[ 1 ];
				}

				if( assemblyFullNameArray[ 0 ] != null )
				{
					if( ret != string.Empty )
						ret += TextConstants.delimiter;
					ret += assemblyFullNameArray[ 0 ];
				}

				return ret;
			}
		}

		/// <summary>
		/// делит строку по последнему разделителю: [1] - текст до разделителя, [0] - текст после него
		/// </summary>
		/// <param name="mix"></param>
		/// <returns></returns>
		public static string[] SplitNameParts( string mix )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				if( mix == null )
				{
					return null;
				}

				string[] ret = new string[ 2 ];
				// Splits at the last delimiter: for "a<d>b<d>c", [1] is "a<d>b" and [0] is "c".
				// Without a delimiter, [0] holds the whole string and [1] stays null.
				if( mix.LastIndexOf( TextConstants.delimiter ) != -1 )
				{
					ret[ 1 ] = mix.Substring( 0, mix.LastIndexOf( TextConstants.delimiter ) );
					ret[ 0 ] = mix.Substring( mix.LastIndexOf( TextConstants.delimiter ) + 1, mix.Length - ( mix.LastIndexOf( TextConstants.delimiter ) + 1 ) );
				}
				else
				{
					ret[ 0 ] = mix;
				}
				return ret;
			}
		}

        /// <summary>
        /// возвращает путь да директории .net framework
        /// </summary>
        /// <returns></returns>
        public static string GetRuntimeDirectory()
        {
            lock( typeof( TypeNameFormatter ) )
            {
                int length;
                // 1024-character buffer; a zero reported length is taken as failure and gives
                // null.
                StringBuilder sb = new StringBuilder( 1024 );
                GetCORSystemDirectory( sb, sb.Capacity, out length );
                if( length != 0 )
                {
                    return sb.ToString();
                }
                return null;
            }
        }

		#region реализация помощи в получении имен типов и сборки
		// этот блок предназначен для получения строкового описания объектов Reflection
		/// <summary>
		/// выдает описание Reflection.MemberInfo
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static string MemberFullName( MemberInfo mi )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				if( mi != null )
				{
					// A Type gives its FullName. Another member gives its declaring type's full
					// name, the delimiter and its name. A member without a declaring type gives
					// ToString(), and null gives NULL_C.
					if( mi is Type )
					{
						string asm = ( mi as Type ).FullName;
						return asm;
					}
					else if( mi.DeclaringType != null )
					{
						string type = mi.DeclaringType.FullName;
						return type + TextConstants.delimiter + mi.Name;
					}
					else
					{
						return mi.ToString();
					}
				}
				return TextConstants.NULL_C;
			}
		}

		/// <summary>
		/// фозращает строку описывающую данный Reflection.MemberInfo
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static string MemberSignature( MemberInfo mi )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// mi must be non-null. Constructors and methods share MethodSignature, and member
				// kinds not listed give an empty string.
				switch( mi.MemberType )
				{
					case MemberTypes.Constructor:
					case MemberTypes.Method:
						return MethodSignature( ( MethodBase )mi );
					case MemberTypes.Event:
						return EventSignature( ( EventInfo )mi );
					case MemberTypes.Property:
						return PropertySignature( ( PropertyInfo )mi );
					case MemberTypes.Field:
						return FieldSignature( ( FieldInfo )mi );
					case MemberTypes.TypeInfo:
					case MemberTypes.NestedType:
						return SafeTypeName( ( Type )mi );
					default:
						return string.Empty;
				}
			}
		}
		/// <summary>
		/// выдает строку описывающую FieldInfo
		/// </summary>
		/// <param name="fi"></param>
		/// <returns></returns>
		public static string FieldSignature( FieldInfo fi )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				string name = string.Empty;
				// Field name, divider, then type name. A failure resolving the type is appended as
				// its message between open_string and close_string instead of being thrown; null
				// gives an empty string.
				if( fi != null )
				{
					name += fi.Name;
					try
					{
						name += TextConstants.namespace_divider + SafeTypeName( fi.FieldType );
					}
					catch( Exception e )
					{
						name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
					}
				}
				return name;
			}
		}

		/// <summary>
		/// выдает строку описывающую EventInfo
		/// </summary>
		/// <param name="ei"></param>
		/// <returns></returns>
		public static string EventSignature( EventInfo ei )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				string name = string.Empty;
				// Same layout and error handling as FieldSignature, using the event's handler
				// type.
				if( ei != null )
				{
					name += ei.Name;
					try
					{
						name += TextConstants.namespace_divider + SafeTypeName( ei.EventHandlerType );
					}
					catch( Exception e )
					{
						name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
					}
				}
				return name;
			}
		}

		/// <summary>
		/// выдает строку описывающую PropertyInfo
		/// </summary>
		/// <param name="pi"></param>
		/// <returns></returns>
		public static string PropertySignature( PropertyInfo pi )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				string name = string.Empty;
				// Same layout and error handling as FieldSignature, using the property's type.
				if( pi != null )
				{
					name += pi.Name;
					try
					{
						name += TextConstants.namespace_divider + SafeTypeName( pi.PropertyType );
					}
					catch( Exception e )
					{
						name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
					}
				}
				return name;
			}
		}

		/// <summary>
		/// выдает имя типа с учетом массивов, указателей, ссылок, встроенных типов и вложенных типов
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string TypeName( Type type )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// Arrays, pointers and by-ref types recurse on their element type and append a
				// suffix, so int[][] becomes the int name plus two array suffixes;
				// multi-dimensional arrays get the same single array suffix.
				if( type.HasElementType )
				{
					if( type.IsArray )
						return TypeName( type.GetElementType() ) + TextConstants.array_suffix;
					if( type.IsPointer )
						return TypeName( type.GetElementType() ) + TextConstants.pointer_suffix;
					if( type.IsByRef )
						return TypeName( type.GetElementType() ) + TextConstants.byref_suffix;
				}
				// Built-in types map to their TextConstants names before any namespace logic runs.
				if( type == typeof( void ) ) return TextConstants.void_name;
				if( type == typeof( string ) ) return TextConstants.string_name;
				if( type == typeof( bool ) ) return TextConstants.bool_name;
				if( type == typeof( char ) ) return TextConstants.char_name;
				if( type == typeof( sbyte ) ) return TextConstants.sbyte_name;
				if( type == typeof( byte ) ) return TextConstants.byte_name;
				if( type == typeof( short ) ) return TextConstants.short_name;
				if( type == typeof( ushort ) ) return TextConstants.ushort_name;
				if( type == typeof( int ) ) return TextConstants.int_name;
				if( type == typeof( uint ) ) return TextConstants.uint_name;
				if( type == typeof( long ) ) return TextConstants.long_name;
				if( type == typeof( ulong ) ) return TextConstants.ulong_name;
				if( type == typeof( float ) ) return TextConstants.float_name;
				if( type == typeof( double ) ) return TextConstants.double_name;
				if( type == typeof( decimal ) ) return TextConstants.decimal_name;
				// A top-level type gives namespace, delimiter and Name. A nested type recurses
				// into its declaring type and appends nested_divider and Name. A type without a
				// namespace gives just its Name, which keeps any generic backtick arity.
				if( type.Namespace != null )
				{
					if( type.DeclaringType == null )
					{
						return type.Namespace + TextConstants.delimiter + type.Name;
					}
					return TypeName( type.DeclaringType ) + TextConstants.nested_divider + type.Name;
				}
				return type.Name;
			}
		}

		/// <summary>
		/// выдает имя типа или пустую строку для null
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string SafeTypeName( Type type )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				string name = string.Empty;
				// Null gives an empty string instead of throwing in TypeName.
				if( type != null )
				{
					name += TypeName( type );
				}
				return name;
			}
		}

		/// <summary>
		/// выдает строку описывающую ParameterInfo
		/// </summary>
		/// <param name="pi"></param>
		/// <returns></returns>
		public static string ParameterSignature( ParameterInfo pi )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// Type name, name_divider, then parameter name; a type failure puts the exception
				// message in place of the type.
				string name = string.Empty;
				if( pi != null )
				{
					try
					{
						name += SafeTypeName( pi.ParameterType );
					}
					catch( Exception e )
					{
						name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
					}
					name += TextConstants.name_divider + pi.Name;
				}
				return name;
			}
		}

		/// <summary>
		/// выдает строку описывающую метод или конструктор
		/// </summary>
		/// <param name="mb"></param>
		/// <returns></returns>
		public static string MethodSignature( MethodBase mb )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// mb must be non-null. The result is the name, then the return type for methods
				// only (constructors have none), then the parameters in parentheses joined by
				// param_divider. If GetParameters fails, its message is appended to what was
				// already built.
				string name = mb.Name;
				try
				{
					try
					{
						MethodInfo mi = mb as MethodInfo;
						if( mi != null )
						{
							name += TextConstants.namespace_divider + SafeTypeName( mi.ReturnType );
						}
					}
					catch( Exception e )
					{
						name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
					}
					name += "(";

					ParameterInfo[] parameters = mb.GetParameters();
					if( parameters.Length != 0 )
					{
						for( int i = 0; i < parameters.Length; i++ )
						{
							name += ParameterSignature( parameters[ i ] );
							if( i + 1 < parameters.Length )
							{
								name += TextConstants.param_divider;
							}
						}
					}
					name += ")";
				}
				catch( Exception e )
				{
					name += ( TextConstants.open_string + e.Message + TextConstants.close_string );
				}
				return name;
			}
		}

		/// <summary>
		/// возвращает название продукта сборки
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		public static string GetAssemblyProduct( Assembly asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// Takes the first non-inherited AssemblyProductAttribute, or an empty string if
				// there is none; asm must be non-null.
				object[] products = asm.GetCustomAttributes( typeof( AssemblyProductAttribute ), false );
				if( products != null && products.Length > 0 )
				{
					return ( ( AssemblyProductAttribute )products[ 0 ] ).Product;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// выявляет совместимость сборок
		/// </summary>
		/// <param name="asmName1"></param>
		/// <param name="asmName2"></param>
		/// <returns></returns>
		public static bool AssemblyNamesMatch( AssemblyName asmName1, AssemblyName asmName2 )
		{
			// Names are compared ignoring case, cultures with Equals, and versions with ==, so two
			// null versions are equal. Tokens are compared through PublicKeyTokensEqual.
			bool ret = ( string.Equals( asmName1.Name, asmName2.Name, StringComparison.OrdinalIgnoreCase )
				   && asmName1.CultureInfo.Equals( asmName2.CultureInfo )
				   && asmName1.Version == asmName2.Version
                   && PublicKeyTokensEqual( asmName1.GetPublicKeyToken(), asmName2.GetPublicKeyToken() ) );
			return ret;
		}

		/// <summary>
		/// Null and zero-length tokens count as the same: null against byte[0] is true, while an
		/// 8-byte token against null is false. Bytes are compared only after the lengths agree.
		/// </summary>
		public static bool PublicKeyTokensEqual( byte[] t1, byte[] t2 )
		{
			int l1 = GetKeyTokenLength( t1 );
			int l2 = GetKeyTokenLength( t2 );
            if( l1 != l2 )
                return false;
            if( l1 > 0 )
                for( int i = 0; i < t1.Length; i++ )
                    if( t1[ i ] != t2[ i ] )
                        return false;
            return true;
		}

		/// <summary>
		/// получает имя сборки из строки (полного имени сборки)
		/// </summary>
		/// <param name="lpFullAssemblyName"></param>
		/// <returns></returns>
		public static AssemblyName ParseAssemblyName( string lpFullAssemblyName )
		{
			try
			{
				// The framework parser is tried first, and any exception from it leads to the
				// manual parse below.
				return new AssemblyName( lpFullAssemblyName );
			}
			catch { }

			lock( typeof( TypeNameFormatter ) )
			{
				// The manual parse takes the first comma part, untrimmed, as the name. Every part
				// is trimmed of spaces and split on '=', and only parts with a value are matched
				// against the TextConstants keys, exactly and case-sensitively.
				string[] parts = lpFullAssemblyName.Split( ',' );

				if( parts.Length > 0 )
				{
					AssemblyName ain = new AssemblyName();
					ain.Name = parts[ 0 ];

					foreach( string p in parts )
					{
						string[] p_val = p.TrimStart( ' ' ).TrimEnd( ' ' ).Split( '=' );
						if( p_val.Length > 1 )
						{
                            if( p_val[ 0 ] == TextConstants.AssemblyName_Version )
                            {
                                // A malformed version throws from Version's constructor and leaves
                                // this method.
                                ain.Version = new Version( p_val[ 1 ] );
                            }
                            else if( p_val[ 0 ] == TextConstants.AssemblyName_Culture )
                            {
                                // "neutral" or empty means the invariant culture. Other values go
                                // through the CultureInfo type converter, and a conversion failure
                                // leaves the culture unset.
                                if( p_val[ 1 ] == "neutral" || p_val[ 1 ] == string.Empty )
                                {
                                    ain.CultureInfo = CultureInfo.InvariantCulture;
                                }
                                else
                                {
                                    try
                                    {
                                        TypeConverter tc = TypeDescriptor.GetConverter( typeof( CultureInfo ) );
                                        if( tc != null )
                                        {
                                            ain.CultureInfo = ( CultureInfo )tc.ConvertFrom( p_val[ 1 ] );
                                        }
                                    }
                                    catch { }
                                }
                            }
                            else if( p_val[ 0 ] == TextConstants.AssemblyName_PublicKeyToken )
                            {
                                string ss = p_val[ 1 ];
                                // The token is lower-cased. Empty or "null" clears the token. A
                                // hex decoding failure is rethrown as a FormatException naming the
                                // string, and an empty decoded array also clears the token.
                                ss = string.IsNullOrEmpty( ss ) ? null : ss.ToLower();
                                if( ss != null && ss != "null" )
                                {
                                    byte[] b = null;
                                    try
                                    {
                                        b = ConversionUtilities.HexStringToByteArray( ss );
                                    }
                                    catch( Exception e )
                                    {
                                        throw new FormatException( string.Format( "Failed to get Public key. Provided string : {0}", ss ), e );
                                    }
                                    if( b != null && b.Length > 0 )
                                        ain.SetPublicKeyToken( b );
                                    else
                                        ain.SetPublicKeyToken( null );
                                }
                                else
                                {
                                    ain.SetPublicKeyToken( null );
                                }
                            }
                            else if( p_val[ 0 ] == TextConstants.AssemblyName_CodeBase )
                            {
                                ain.CodeBase = p_val[ 1 ];
                            }
						}
					}

					return ain;
				}
				else
					return null;
			}
		}

		public static Type ResolveType( string asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// Type.GetType is tried first. If it fails and the name contains param_divider,
				// the name is split on value_divider: part 0 is the type name, and part 1, trimmed
				// of close_string characters, is the required assembly simple name. Loaded
				// assemblies are then scanned, and the first one that has the type and a matching
				// name wins. The result is null if none does.
				Type type = Type.GetType( asm );
				if( type == null )
				{
					string ASM = asm;
					string assemblyName = null;
					if( asm.IndexOf( TextConstants.param_divider ) != -1 )
					{
						string[] parts = asm.Split( TextConstants.value_divider.ToCharArray() );
						ASM = parts[ 0 ];
						assemblyName = parts[ 1 ].Trim( TextConstants.close_string.ToCharArray() );
					}
					Assembly[] arrAsm = AppDomain.CurrentDomain.GetAssemblies();
					foreach( Assembly assembly in arrAsm )
					{
						type = assembly.GetType( ASM );
						if( type != null )
						{
							if( assemblyName != null )
							{
								if( assemblyName != assembly.GetName().Name )
								{
									type = null;
								}
							}
							if( type != null )
							{
								break;
							}
						}
					}
				}
				return type;
			}
		}

		/// <summary>
		/// выдает имя компани к которой относится эта сборка
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		public static string GetAssemblyCompany( Assembly asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// A null asm gives an empty string; GetAssemblyDescription and
				// GetAssemblyCopyright below require a non-null asm.
				if( asm != null )
				{
					object[] companyAttributes = asm.GetCustomAttributes(
							typeof( System.Reflection.AssemblyCompanyAttribute ), false
						);
					if( companyAttributes.Length > 0 )
					{
						return ( ( System.Reflection.AssemblyCompanyAttribute )companyAttributes[ 0 ] ).Company;
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// выдает описание к данной сборке
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		public static string GetAssemblyDescription( Assembly asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				object[] companyAttributes = asm.GetCustomAttributes(
						typeof( System.Reflection.AssemblyDescriptionAttribute ), false
					);
				if( companyAttributes.Length > 0 )
				{
					return ( ( System.Reflection.AssemblyDescriptionAttribute )companyAttributes[ 0 ] ).Description;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// выдает copyright этой сборки
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		public static string GetAssemblyCopyright( Assembly asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				object[] copyrightAttributes = asm.GetCustomAttributes(
						typeof( System.Reflection.AssemblyCopyrightAttribute ), false
					);
				if( copyrightAttributes.Length > 0 )
				{
					return ( ( System.Reflection.AssemblyCopyrightAttribute )copyrightAttributes[ 0 ] ).Copyright;
				}
				return string.Empty;
			}
		}

		public static string GetAssemblyVersion( Assembly asm )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				return asm.GetName().Version.ToString();
			}
		}

		public static Stream OpenManifestResource( Assembly asm, string resourceFullName )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// Needs the full manifest resource name and returns null when there is no such
				// resource.
				return asm.GetManifestResourceStream( resourceFullName );
			}
		}

		public static Bitmap LoadManifestBitmap( Assembly asm, string resourceFullName )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				System.IO.Stream st = asm.GetManifestResourceStream( resourceFullName );
				if( st != null )
				{
					// The stream is not closed here, because a Bitmap built from a stream needs
					// that stream for its whole lifetime.
					return new Bitmap( st );
				}
				return null;
			}
		}

		public static Bitmap LoadTransparentBitmap( Assembly asm, string resourceFullName )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				System.IO.Stream st = asm.GetManifestResourceStream( resourceFullName );
				if( st != null )
				{
					Bitmap ret = new Bitmap( st );
					if( ret != null )
					{
						ret.MakeTransparent();
					}
					return ret;
				}
				return null;
			}
		}


		/// <summary>
		/// определяет, совпадает ли данный тип с искомым
		/// </summary>
		/// <param name="searchType"></param>
		/// <param name="searchCriteria"></param>
		/// <returns></returns>
		internal static bool MatchesFilterTarget( Type searchType, object searchCriteria )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// TypeFilter callback for FindInterfaces; searchCriteria must be a Type and is
				// compared by Type identity.
				return ( searchType == ( ( Type )searchCriteria ) );
			}
		}

		/// <summary>
		/// определяет, реализует ли данный тип, интерфейс, который представляет данный тип
		/// </summary>
		/// <param name="whoType"></param>
		/// <param name="forWhatType"></param>
		/// <returns></returns>
		public static bool HasInterface( Type whoType, Type forWhatType )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				// FindInterfaces covers interfaces implemented directly or inherited, so the
				// result is true when forWhatType is among them.
				Type[] typeObj = whoType.FindInterfaces( MatchesFilterTarget, forWhatType );
				return ( ( typeObj != null ) && ( typeObj.Length > 0 ) );
			}
		}

		/// <summary>
		/// A constructor paired with the argument values to call it with.
		/// </summary>
		public struct ConstructorMatch
		{
			public Object[] args;
			public ConstructorInfo ci;

			public ConstructorMatch( ConstructorInfo ci, Object[] args )
			{
				this.ci = ci;
				this.args = args;
			}
		}

		/// <summary>
		/// Parallel arrays: types[i] is the type used to look up a constructor for args[i].
		/// </summary>
		public struct ValueSnapshot
		{
			public Type[] types;
			public Object[] args;

			public ValueSnapshot( Type[] types, Object[] args )
			{
				this.types = types;
				this.args = args;
			}
		}

		public static ConstructorMatch GetConstructorMatch( Object obj )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				Type objectType = obj.GetType();
				ConstructorInfo ci = null;

				// Public instance properties declared on the type itself are tried first, then its
				// fields. A constructor is found only if its parameters match the collected types
				// exactly and in reflection's member order.
				ValueSnapshot sa = WritePropertiesToSingle( obj, objectType );

				if( sa.types != null && sa.types.Length > 0 )
				{
					ci = objectType.GetConstructor( sa.types );

					if( ci != null )
					{
						return new ConstructorMatch( ci, sa.args );
					}
				}

				sa = WriteFieldsToSingle( obj, objectType );

				if( sa.types != null && sa.types.Length > 0 )
				{
					ci = objectType.GetConstructor( sa.types );

					if( ci != null )
					{
						return new ConstructorMatch( ci, sa.args );
					}
				}

				if( objectType.GetConstructors().Length == 1 )
				{
					return new ConstructorMatch( ci, null );
				}
				else
				{
					return new ConstructorMatch( null, null );
				}
			}
		}

		private static ValueSnapshot WriteFieldsToSingle( Object obj, Type objectType )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				ArrayList type_list = new ArrayList();
				ArrayList data_list = new ArrayList();

				foreach( FieldInfo fi in objectType.GetFields( flags ) )
				{
					// A non-null value contributes its runtime type: a field declared object that
					// holds a string requires a string parameter. A null value contributes the
					// declared field type.
					Object val = fi.GetValue( obj );
					if( val != null )
					{
						type_list.Add( val.GetType() );
						data_list.Add( val );
					}
					else
					{
						type_list.Add( fi.FieldType );
						data_list.Add( null );
					}
				}

				Type[] types = new Type[ type_list.Count ];
				type_list.CopyTo( types );

				Object[] data = new Object[ data_list.Count ];
				data_list.CopyTo( data );

				return new ValueSnapshot( types, data );
			}
		}

		private static ValueSnapshot WritePropertiesToSingle( Object obj, Type objectType )
		{
			lock( typeof( TypeNameFormatter ) )
			{
				BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				ArrayList type_list = new ArrayList();
				ArrayList data_list = new ArrayList();

				foreach( PropertyInfo fi in objectType.GetProperties( flags ) )
				{
					// Same rule as WriteFieldsToSingle, applied to public declared properties read
					// without an index.
					Object val = fi.GetValue( obj, null );
					if( val != null )
					{
						type_list.Add( val.GetType() );
						data_list.Add( val );
					}
					else
					{
						type_list.Add( fi.PropertyType );
						data_list.Add( null );
					}
				}

				Type[] types = new Type[ type_list.Count ];
				type_list.CopyTo( types );

				Object[] data = new Object[ data_list.Count ];
				data_list.CopyTo( data );

				return new ValueSnapshot( types, data );
			}
		}

		internal static int GetKeyTokenLength( byte[] arr )
		{
			// A null token counts as length 0, so it compares equal to an empty token.
			if( arr == null )
			{
				return 0;
			}
			return arr.Length;
		}
		#endregion

		#endregion
	}
}
