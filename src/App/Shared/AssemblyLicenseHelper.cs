/*
 * Finds the file of a .NET assembly from its textual name and remembers the answer per name.
 * ResolveWithPrompt is the entry point. It skips excluded prefixes and returns cached answers from
 * AssemblyNameCache. Otherwise ResolveAssemblyPath probes each candidate folder through
 * firstMatchAssemblyTokenName and findAssemblyName, which try name+".dll" and name+".exe" and
 * compare each file's metadata with the target. An exact match ends the search, while weaker
 * matches are collected and settled by count or by AssemblyListDialog. One LocateContext is shared
 * by every folder and by the recursion, with its directory fields rewritten as the walk moves.
 * When nothing is found, the user may be asked for a path, and the outcome is recorded in the
 * cache, which SaveCache writes to an XML section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO.Compression;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;
using System.Diagnostics;

namespace App.Shared
{
	/// <summary>
	/// поиск файлов сборок по папкам
	/// </summary>
	public partial class AssemblyLocator
	{
		#region public static methods
		/// <summary>
		/// ищет сборку
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="folder"></param>
		/// <param name="extensions"></param>
		/// <returns></returns>
		public static AssemblyName FindAssemblyInDirectory( string assemblyName, string folder, string[] extensions )
		{
			// Extensions are tried in array order, and the first existing file whose metadata can
			// be read is returned; unlike findAssemblyName, no version or token is compared here.
			foreach( string ext in extensions )
			{
				string assemblyLocation = Path.Combine( folder, ( assemblyName + ext ) );
				if( File.Exists( assemblyLocation ) )
				{
					AssemblyName assName = null;
					try
					{
						// GetAssemblyName reads metadata without loading the assembly and throws
						// for files that are not managed assemblies or cannot be read; that case
						// is treated as no match and the next extension is tried.
						assName = TypeNameFormatter.ParseAssemblyName( AssemblyName.GetAssemblyName( assemblyLocation ).FullName );
					}
					catch
					{
						assName = null;
					}

					if( assName != null )
						return assName;
				}
			}
			// Null when no file with any of the extensions exists in the folder or none of them
			// could be read.
			return null;
		}

		/// <summary>
		/// ищет сборку
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private static LocateResult findAssemblyName( LocateContext arg )
		{
			// Uses the static extensions field, so when a folder holds both Foo.dll and Foo.exe,
			// Foo.dll is examined first.
			foreach( string ext in extensions ) // варианты имен сборок
			{
				string assemblyName = arg.TargetName.Name;

				// An empty target name builds no path, so the method falls through to null.
				if( !string.IsNullOrEmpty( assemblyName ) )
				{
					string assemblyLocation = Path.Combine( arg.SearchDirectory, assemblyName + ext ); // получаем полное имя файла со сборкой

					if( File.Exists( assemblyLocation ) ) // такой файл существует ?
					{
						AssemblyName assName = null;
						try
						{
							assName = TypeNameFormatter.ParseAssemblyName( AssemblyName.GetAssemblyName( assemblyLocation ).FullName );
						}
						catch( Exception )
						{
							assName = null;
						}

						if( assName != null )
						{
							// Any exception during the comparisons below makes this file a
							// non-match instead of aborting the search.
							try
							{
								// Ordinal, case-sensitive name check, stricter than
								// AssemblyNamesMatch, which ignores case.
								if( assName.Name == arg.TargetName.Name )
								{
									// For an unversioned search ResolveAssemblyPath passes a null
									// token, so PublicKeyTokensEqual succeeds only when the file's
									// token is also null or empty; such a hit is always marked as
									// a fallback.
									if( arg.IsUnversioned )
									{
										if( TypeNameFormatter.PublicKeyTokensEqual( arg.PublicKeyToken, assName.GetPublicKeyToken() ) )
										{
											return new LocateResult( assemblyLocation, true );
										}
									}
									else
									{
										// Name, culture, version and token all equal: an exact
										// match, which makes ResolveAssemblyPath return at once.
										if( TypeNameFormatter.AssemblyNamesMatch( assName, arg.TargetName ) )
										{
											return new LocateResult( assemblyLocation, false );
										}
										else
										{
											if( TypeNameFormatter.PublicKeyTokensEqual( arg.PublicKeyToken, assName.GetPublicKeyToken() ) )
											{
												if( assName.Version.Major == arg.TargetName.Version.Major )
												{
													return new LocateResult( assemblyLocation, true );
												}
											}
										}
									}
								}
							}
							catch { }
						}
						else
						{
							// The file exists but its metadata could not be parsed, so the
							// IAssemblyInfo resolver is asked instead. When unversioned, its name
							// string must equal the target name; otherwise its AssemblyName must
							// match exactly.
							if( arg.Resolver != null )
							{
								try
								{
									if( arg.IsUnversioned )
									{
										if( arg.Resolver.ResolveLocation( assemblyLocation ) == arg.TargetName.Name )
										{
											return new LocateResult( assemblyLocation, true );
										}
									}
									else if( TypeNameFormatter.AssemblyNamesMatch( arg.TargetName, arg.Resolver.ToAssemblyName( assemblyLocation ) ) )
									{
										return new LocateResult( assemblyLocation, false );
									}
								}
								catch { }
							}
						}
					}
				}
			}
			// Null means nothing in this directory matched; subfolders are handled by the caller.
			return null;
		}

		/// <summary>
		/// ищет сборку в папке и, если нужно, в ее подпапках
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private static LocateResult firstMatchAssemblyTokenName( LocateContext arg )
		{
			// изучаем данную сборку
			LocateResult assLocation = findAssemblyName( arg );
			// Subfolders are searched only when this folder has no hit at all, so a fallback match
			// here stops descent even if an exact match lies deeper.
			if( assLocation == null )
			{
				if( arg.SearchRecursively ) // Recurse into subfolder ?
				{
					string[] directories;
					try
					{
						// Only the immediate subfolders are listed here, and SearchRecursively
						// stays true, so each one recurses in turn (depth first).
						directories = Directory.GetDirectories( arg.SearchDirectory ); // then get all of its direcotries
					}
					catch( UnauthorizedAccessException )
					{
						// A folder that cannot be listed is treated as having no subfolders.
						directories = new string[ 0 ];
					}
					foreach( string dir in directories )
					{
						// This mutates the shared context, so after returning SearchDirectory
						// points at the last folder visited; callers must set it again before the
						// next search.
						arg.SearchDirectory = dir; // Call the method recursively
						assLocation = firstMatchAssemblyTokenName( arg );
						// The first subfolder hit with a path wins, whether exact or fallback.
						if( assLocation != null && !string.IsNullOrEmpty( assLocation.Path ) )
						{
							return assLocation;
						}
					}
				}
			}
			return assLocation;
		}

		/// <summary>
		/// ищет сборку
		/// </summary>
		/// <param name="assemblyTokenName"></param>
		/// <param name="triedFolders"></param>
		/// <param name="senior"></param>
		/// <returns></returns>
		public static string ResolveAssemblyPath( string assemblyTokenName, string[] triedFolders, IAssemblyInfo senior )
		{
			// эту сборку предстоит найти
			System.Collections.ArrayList folders = new System.Collections.ArrayList();

			// Caller folders come first and keep their order, then the folders from
			// senior.ListEntries that are not already present (ordinal string equality); the list
			// order is search priority.
			if( triedFolders != null && triedFolders.Length > 0 )
			{
				folders.AddRange( triedFolders );
			}

			if( senior != null )
			{
                string[] lst_try_to_find_dir = senior.ListEntries();
                if( lst_try_to_find_dir != null && lst_try_to_find_dir.Length > 0 )
				{
					foreach( string dir in lst_try_to_find_dir )
					{
						if( !folders.Contains( dir ) )
							folders.Add( dir );
					}
				}
			}
			string[] pureFolders = ( string[] )( folders.ToArray( typeof( string ) ) );

			AssemblyName searchAssemblyName = TypeNameFormatter.ParseAssemblyName( assemblyTokenName );
			Version ver = searchAssemblyName.Version;
			if( ver == null || ( ver.Major == 0 && ver.Minor == 0 ) || ( ver.Major == 255 && ver.Minor == 255 && ver.Build == 255 && ver.Revision == 255 ) )
			{
				ver = null;
			}
			// The token is kept only for versioned searches; an unversioned search therefore
			// accepts only files without a token.
			byte[] token = ver != null ? searchAssemblyName.GetPublicKeyToken() : null;
			// Collects the distinct fallback paths found across all folders.
			List<string> statehood = new List<string>();
			// One context serves every folder; only SearchDirectory and SearchRecursively change
			// below.
			LocateContext arg = new LocateContext( searchAssemblyName, token, ver == null, senior );

			// поиск в спец. папках
			foreach( string pureFolder in pureFolders )
			{
				// папка не пустая ?
				string folder = ConversionUtilities.ExpandEnvironmentVariables( pureFolder );
				// Entries that are empty after expansion are skipped.
				if( !string.IsNullOrEmpty( folder ) )
				{
					// папка принимает участие в рекурсивном обходе папок ?
					bool recurse = folder.EndsWith( "*" );
					// A trailing "*" asks for subfolders too: "C:\Libs\*" searches "C:\Libs\" and
					// everything below it.
					if( recurse )
					{
						folder = folder.Substring( 0, folder.Length - 1 );
					}

					arg.SearchRecursively = recurse;
					arg.SearchDirectory = folder;
					LocateResult sFolder = firstMatchAssemblyTokenName( arg );
					if( sFolder != null && !string.IsNullOrEmpty( sFolder.Path ) )
					{
						// A fallback does not end the search, so later folders can still supply an
						// exact match.
						if( sFolder.IsFallbackMatch )
						{
							if( !statehood.Contains( sFolder.Path ) )
								statehood.Add( sFolder.Path );
						}
						else
						{
							// The first exact match wins, and later folders are never examined.
							return sFolder.Path;
						}
					}
				}
			}
			
			// Without an exact match, a single fallback is returned directly; with two or more,
			// the user's choice from the list dialog is returned.
			if( statehood.Count > 0 )
			{
				if( statehood.Count == 1 )
				{
					return statehood[ 0 ];
				}
				else
				{
					return AssemblyListDialog.SelectFile( statehood, senior );
				}
			}

			// Last resort, used only when its result is non-empty.
			string lastFolder = ProgramFilesPaths.GetString( assemblyTokenName, senior );
			if( !string.IsNullOrEmpty( lastFolder ) )
			{
				return lastFolder;
			}

			return null;
		}

		/// <summary>
		/// True, если данный ключ(путь к файлу) есть в списке
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool IsKnownMissing( string fileName )
		{
			// True whenever the name is a key in the cache table, whatever value is stored for it.
			return AssemblyNameCache.GetPaths().Contains( fileName );
		}

		#region реализация поиска сборок
		/// <summary>
		/// The order is significant: ".dll" is always probed before ".exe".
		/// </summary>
		private static string[] extensions = { ".dll", ".exe" };
		/// <summary>
		/// Prefixes are stored upper-cased so that IsExcludedPrefix can compare them with an
		/// upper-cased name, making the test case-insensitive.
		/// </summary>
		private static string[] special_licensed_assemblies_starts_upper =
		{
			"NETWORK\\".ToUpper()
			, "\\\\".ToUpper()
			, "PROGRAM FILES\\dot net support".ToUpper()
		};
		/// <summary>
		/// True when the name starts with any listed prefix; null gives false.
		/// </summary>
		internal static bool IsExcludedPrefix( string name )
		{
			if( name != null )
			{
				string upper = name.ToUpper();
				foreach( string prefix in special_licensed_assemblies_starts_upper )
				{
					if( upper.StartsWith( prefix ) )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// ищет сборку, при неудаче спрашивает путь у пользователя
		/// </summary>
		/// <param name="assemblyTokenName"></param>
		/// <param name="triedFolders"></param>
		/// <param name="senior"></param>
		/// <param name="remember"></param>
		/// <returns></returns>
		public static string ResolveWithPrompt( string assemblyTokenName, string[] triedFolders, IAssemblyInfo senior, bool remember )
		{
			if( assemblyTokenName.StartsWith( "\\" ) || assemblyTokenName.EndsWith( "\\" ) )
			{
				assemblyTokenName = assemblyTokenName.Trim();
			}

			// Excluded names are never searched, cached or prompted for.
			if( IsExcludedPrefix( assemblyTokenName ) )
			{
				return null;
			}

			// A cached name returns its stored value through "as string", so a non-string value
			// yields null.
			if( AssemblyNameCache.GetPaths().Contains( assemblyTokenName ) )
			{
				return AssemblyNameCache.GetPaths()[ assemblyTokenName ] as string;
			}

			string str = ResolveAssemblyPath( assemblyTokenName, triedFolders, senior );
			if( str != null )
			{
				AssemblyNameCache.GetPaths()[ assemblyTokenName ] = str;
				return str;
			}

			// The non-short-circuit | evaluates both sides; remember being true suppresses the
			// dialog and returns null.
			if( IsKnownMissing( assemblyTokenName ) | remember )
			{
				return null;
			}
			PathPromptDialog l = new PathPromptDialog();
			l.MessageLabel.Text = assemblyTokenName;

			// Takes the process's main window, if it is a WinForms Form, so the dialog can be
			// owned by it and shown on that window's thread through Invoke.
			Form main_win = Control.FromHandle( Process.GetCurrentProcess().MainWindowHandle ) as Form; // поиск
			DialogResult dres = DialogResult.Cancel;

			bool good = false;
			try
			{
				if( main_win != null )
				{
					dres = ( DialogResult )main_win.Invoke( new ShowDialogHandler( l.ShowDialog ), new object[] { main_win } );
				}
				else
				{
					dres = l.ShowDialog();
				}
				// Set only if ShowDialog returned; on any exception the cache is left untouched
				// and null is returned.
				good = true;
			}
			catch( Exception )
			{
			}

			if( good )
			{
				// Cancel records the name via set_bad, unless the cache already has it.
				if( dres == DialogResult.Cancel )
				{
					if( !AssemblyNameCache.GetPaths().Contains( assemblyTokenName ) )
						AssemblyNameCache.set_bad( assemblyTokenName );
				}

				if( dres == DialogResult.OK )
				{
					// OK stores the chosen path. The remember check box additionally sets DoNotAsk
					// on senior, when one was given.
					AssemblyNameCache.set_good( assemblyTokenName, l.SelectedPath );
					Application.DoEvents();
					if( l.RememberCheckBox.Checked && senior != null )
					{
						senior.Mode |= AssemblyOptions.DoNotAsk;
					}
					return l.SelectedPath;
				}
			}

			// Lets pending window messages run after the dialog closes, before returning null.
			System.Windows.Forms.Application.DoEvents();
			return null;
		}
		#endregion
		#endregion

		#region inner struct & class
		/// <summary>
		/// Immutable name, version and location strings; they are carried in lists by
		/// AssemblyListDialog.PackageSelectHandler.
		/// </summary>
		public struct PackageInfo
		{
			#region Member variables properties & indexer
			public readonly string Name ;
			public readonly string Version ;
			public readonly string Location ;
			#endregion

			public PackageInfo( string name, string version, string location )
			{
				this.Name = name;
				this.Version = version;
				this.Location = location;
			}
		}

        public partial class ProgramFilesPaths
		{
			private static string programFilesDirectory ;
			private static string alternateDirectory ;
			private const string DllExtension = ".dll";

			private static string ProgramFilesDirectory
			{
				get
				{
					// Computed on first read from the x86 Program Files folder. If that folder
					// path is empty the field stays null and is recomputed on the next read.
					if( programFilesDirectory == null )
					{
						string folder = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFilesX86 );
						if( !string.IsNullOrEmpty( folder ) )
						{
							programFilesDirectory = Path.Combine( folder, TextConstants.program_files_folder );
						}
					}
					return programFilesDirectory;
				}
			}
		}
		#endregion

		#region inner members, struct, class
		/// <summary>
		/// IsFallbackMatch is true for token+major-version or unversioned hits, and false for exact
		/// matches.
		/// </summary>
		private class LocateResult
		{
			public readonly string Path;
			public readonly bool IsFallbackMatch;
			public LocateResult( string _folder, bool _isBad )
			{
				Path = _folder;
				IsFallbackMatch = _isBad;
			}
		}

		/// <summary>
		/// Matches Form.ShowDialog(IWin32Window) so the call can be marshalled with Control.Invoke.
		/// </summary>
		internal delegate DialogResult ShowDialogHandler( IWin32Window owner );

		/// <summary>
		/// TargetName, Resolver, PublicKeyToken and IsUnversioned are fixed per search;
		/// SearchDirectory and SearchRecursively are overwritten per folder and during recursion.
		/// </summary>
		private class LocateContext
		{
			readonly internal AssemblyName TargetName;
			readonly internal IAssemblyInfo Resolver;
			internal string SearchDirectory;
			readonly internal byte[] PublicKeyToken;
			internal bool SearchRecursively;
			readonly internal bool IsUnversioned;
			internal LocateContext( AssemblyName _assName, byte[] _token, bool _wrongOnly, IAssemblyInfo _comp )
			{
                TargetName = _assName;
                PublicKeyToken = _token;
                IsUnversioned = _wrongOnly;
                Resolver = _comp;
			}
		}
		#endregion
	}

	/// <summary>
	/// кэш путей к найденным сборкам
	/// </summary>
	public partial class AssemblyNameCache
	{
		/// <summary>
		/// Set by ClearCache and RemoveCacheEntry, and reset once SaveCache writes the file.
		/// </summary>
		public static bool HasChanges ;
		private static ArrayList names ;
		private static Hashtable paths ;
		private static string sectionName ;
		private static string valueName ;
		private static string configPath ;

		/// <summary>
		/// сохраняет список имен в xml-файл настроек
		/// </summary>
		public static void SaveCache()
		{
			// Rewrites the whole section from the cache's entries, each name with its path (none for
			// a cancelled one), so entries removed from the cache disappear from the file.
			XmlDocument doc = XmlHelpers.LoadXmlDocument( configPath );
			// If the config document cannot be loaded, nothing is written and HasChanges stays as
			// it was.
			if( doc != null )
			{
				// The section is looked up by sectionName under the root element and created when
				// absent.
				XmlNode section = doc.DocumentElement.SelectSingleNode( sectionName );
				if( section == null )
				{
					section = XmlHelpers.AppendXmlNode( doc.DocumentElement, sectionName );
				}
				if( section != null )
				{
					section.RemoveAll();
					if( GetPaths().Count > 0 )
					{
						foreach( DictionaryEntry entry in GetPaths() )
						{
							string name = ( string )entry.Key;
							string nodeName = null;
							try
							{
								// EncodeName escapes characters that are invalid in XML names,
								// e.g. a space becomes _x0020_; if it throws, a fixed placeholder
								// element is used instead.
								nodeName = XmlConvert.EncodeName( name );
							}
							catch( Exception )
							{
								nodeName = TextConstants.invalid_node_name;
							}
							XmlNode node = XmlHelpers.AppendXmlNode( section, nodeName );
							// The placeholder element keeps the real name in an attribute, so it
							// can still be told apart.
							if( nodeName == TextConstants.invalid_node_name )
							{
								XmlAttribute attr = doc.CreateAttribute( TextConstants.DEFAULT_colName );
								attr.Value = name;
								node.Attributes.Append( attr );
							}
							// A null value writes the element with no path attribute.
							if( entry.Value != null )
							{
								XmlAttribute path = doc.CreateAttribute( valueName );
								path.Value = ( string )entry.Value;
								node.Attributes.Append( path );
							}
						}
					}
					XmlHelpers.SaveXmlDocument( doc, configPath );
					HasChanges = false;
				}
			}
		}

		/// <summary>
		/// удалить все
		/// </summary>
		public static void ClearCache()
		{
			// Affects only memory; the file changes on the next SaveCache.
			GetPaths().Clear();
			HasChanges = true;
		}

		/// <summary>
		/// удаление ключа
		/// </summary>
		/// <param name="assemblyTokenName"></param>
		public static void RemoveCacheEntry( string assemblyTokenName )
		{
			GetPaths().Remove( assemblyTokenName );
			HasChanges = true;
		}

		/// <summary>
		/// Section, attribute and file names come from TextConstants and are fixed for the process.
		/// </summary>
		static AssemblyNameCache()
		{
			HasChanges = false;
			sectionName = TextConstants.cache_section;
			valueName = TextConstants.cache_value;
			configPath = TextConstants.cache_file;
		}
	}
}
