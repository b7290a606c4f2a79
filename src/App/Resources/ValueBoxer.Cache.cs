using System;
using System.Collections;
using System.IO;

namespace App.Resources
{
	/// <summary>
	/// The cache of loaded assemblies, one per full path, and the folders of the open ones, where
	/// references are looked for.
	/// </summary>
	public partial class ValueBoxer
	{
		private static Hashtable loaded = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private static ArrayList paths = new ArrayList();

		public static BoxedValue GetLoaded(string file)
		{
			lock (loaded)
			{
				return file == null ? null : loaded[Path.GetFullPath(file)] as BoxedValue;
			}
		}

		/// <summary>
		/// Opens the file once and keeps it, checked by the validators (BoxedValue.RuntimeSettings);
		/// null for a null path or a missing file.
		/// </summary>
		public static BoxedValue LoadAssembly(string file)
		{
			return Load(file, true);
		}

		/// <summary>
		/// Opens the file once and keeps it; the assemblies that references lead to open unchecked.
		/// </summary>
		private static BoxedValue Load(string file, bool validate)
		{
			if (file == null || !File.Exists(file))
				return null;
			lock (loaded)
			{
				BoxedValue assembly = GetLoaded(file);
				if (assembly == null)
				{
					if (validate)
						BoxedValue.ValidateHeaders(Path.GetFullPath(file));
					assembly = new BoxedValue(Path.GetFullPath(file));
					if (validate)
						assembly.ValidateMetadata();
					loaded[Path.GetFullPath(file)] = assembly;
				}
				return assembly;
			}
		}

		public static BoxedValue LoadAssembly(AssemblyReference reference)
		{
			return reference == null ? null : box(reference.FullName());
		}

		/// <summary>
		/// Where a reference that is not beside the open assemblies nor in the runtime's folder is
		/// looked for next: the assembly locator, which may ask the user (the program's start sets it).
		/// </summary>
		public static App.Shared.IAssemblyInfo Locator;

		/// <summary>
		/// Loads an assembly by its display name, looked for beside the open assemblies and in the
		/// runtime's folder, then through the Locator.
		/// </summary>
		public static BoxedValue box(string assemblyName)
		{
			string file = DiagnosticsHost.AssemblyNameResolver.Resolve(assemblyName, (string[])null, GetResolveContext(), false);
			try
			{
				if (file == null && Locator != null)
					file = App.Shared.AssemblyLocator.ResolveWithPrompt(assemblyName, GetResolveContext(), Locator, (Locator.Mode & App.Shared.AssemblyOptions.DoNotAsk) != 0);
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
			{
				// A subfolder that can't be read ends the search; the reference stays unresolved.
			}
			return Load(file, false);
		}

		/// <summary>
		/// A folder stays registered while any assembly from it is open.
		/// </summary>
		public static void RegisterPath(string folder)
		{
			lock (paths)
				paths.Add(folder);
		}

		public static void RemovePath(string folder)
		{
			lock (paths)
				paths.Remove(folder);
		}

		public static string[] GetResolveContext()
		{
			lock (paths)
				return (string[])paths.ToArray(typeof(string));
		}

		/// <summary>
		/// True for names signed with one of the framework's public key tokens.
		/// </summary>
		public static bool IsFrameworkAssemblyName(string fullName)
		{
			string token = new System.Reflection.AssemblyName(fullName).GetPublicKeyToken() is byte[] key && key.Length != 0 ? DiagnosticsHost.ByteFormat.ToHexString(key) : string.Empty;
			return Array.IndexOf(new string[] { "b77a5c561934e089", "b03f5f7f11d50a3a", "31bf3856ad364e35", "cc7b13ffcd2ddd51" }, token) != -1;
		}
	}
}
