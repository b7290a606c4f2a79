using System;
using System.ComponentModel;

namespace JalveVex.ILOMD
{
	/// <summary>The decompiler's switches; each one is a check item of its menu.</summary>
	[Flags]
	public enum DecompilerOptions
	{
		None = 0,
		OptimizeCode = 1,
		DecompileNestedClasses = 2,
		Regioning = 4,
		OutputStatistics = 8,
		ExtractVariablesFromPDB = 16,
		DecompileToFile = 32
	}

	/// <summary>How decompile-to-file splits an assembly into files.</summary>
	public enum ClassesSeparationOptions
	{
		SeparatedByClass,
		SeparatedByNameSpace,
		SingleFile
	}

	/// <summary>The settings of decompilation to disk, edited and stored with the plug-in's own.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DecompileToFileOptions
	{
		private string defaultDecompilationFolder = string.Empty;
		private bool extractManagedResources = true;
		private bool generateAssemblyInfo = true;
		private bool generateProject = true;
		private bool promptForFileName;
		private bool promptForSelection;
		private ClassesSeparationOptions classesSeparationOptions = ClassesSeparationOptions.SeparatedByClass;

		[DefaultValue("")]
		[Description("The folder the files go to; empty: a folder beside the assembly")]
		public string DefaultDecompilationFolder
		{
			get { return defaultDecompilationFolder; }
			set { defaultDecompilationFolder = value; }
		}

		[DefaultValue(true)]
		public bool ExtractManagedResources
		{
			get { return extractManagedResources; }
			set { extractManagedResources = value; }
		}

		[DefaultValue(true)]
		public bool GenerateAssemblyInfo
		{
			get { return generateAssemblyInfo; }
			set { generateAssemblyInfo = value; }
		}

		[DefaultValue(true)]
		public bool GenerateProject
		{
			get { return generateProject; }
			set { generateProject = value; }
		}

		[DefaultValue(false)]
		public bool PromptForFileName
		{
			get { return promptForFileName; }
			set { promptForFileName = value; }
		}

		[DefaultValue(false)]
		[Description("Pick the types to write in a dialog")]
		public bool PromptForSelection
		{
			get { return promptForSelection; }
			set { promptForSelection = value; }
		}

		[DefaultValue(ClassesSeparationOptions.SeparatedByClass)]
		public ClassesSeparationOptions ClassesSeparationOptions
		{
			get { return classesSeparationOptions; }
			set { classesSeparationOptions = value; }
		}

		public override string ToString()
		{
			return classesSeparationOptions.ToString();
		}
	}

	/// <summary>
	/// The names the decompiler gives to what the metadata leaves unnamed: locals are named a
	/// prefix and their slot number. Stored under their type's name.
	/// </summary>
	public class NamingConventions
	{
		private string localVariablePrefix = "V_";
		private bool modified;

		[DefaultValue("V_")]
		[Description("Locals are named this prefix and their slot number")]
		public string LocalVariablePrefix
		{
			get { return localVariablePrefix; }
			set { modified |= value != localVariablePrefix; localVariablePrefix = value; }
		}

		/// <summary>The built-in names with the stored ones over them.</summary>
		public static NamingConventions CreateDefault()
		{
			NamingConventions conventions = new NamingConventions();
			SettingsStore.Load(conventions, typeof(NamingConventions).Name);
			conventions.modified = false;
			return conventions;
		}

		public bool IsModified()
		{
			return modified;
		}

		public void Save()
		{
			SettingsStore.Save(this, typeof(NamingConventions).Name);
			modified = false;
		}
	}
}
