namespace JalveVex.ILOMD
{
	/// <summary>How a project lists a written file.</summary>
	internal enum SubType
	{
		Code,
		Form,
		UserControl,
		Resource,
	}

	/// <summary>A file that decompiling to files wrote, as the project file will list it.</summary>
	internal class OutputEntry
	{
		internal readonly string FileName;
		/// <summary>The file this one belongs to (a form's designer code or resources), or null.</summary>
		internal readonly string DependentUpon;
		internal readonly bool IsResource;
		internal readonly SubType SubType;

		internal OutputEntry(string fileName)
			: this(fileName, null, false, SubType.Code)
		{
		}

		internal OutputEntry(string fileName, bool isResource)
			: this(fileName, null, isResource, isResource ? SubType.Resource : SubType.Code)
		{
		}

		internal OutputEntry(string fileName, SubType subType)
			: this(fileName, null, false, subType)
		{
		}

		internal OutputEntry(string fileName, string dependentUpon, bool isResource, SubType subType)
		{
			FileName = fileName;
			DependentUpon = dependentUpon;
			IsResource = isResource;
			SubType = subType;
		}
	}
}
