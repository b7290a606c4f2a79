using System;
using System.IO;
using System.Reflection;
using System.Xml;
using App.Resources;
using App.Shared;
using Xunit;

namespace Security.Tests
{
	public class AssemblyLocatorTests
	{
		private static readonly string Folder = Path.GetDirectoryName(typeof(AssemblyLocatorTests).Assembly.Location);
		private static readonly string SampleRef = AssemblyName.GetAssemblyName(Path.Combine(Folder, "SampleRef.dll")).FullName;

		[Fact]
		public void AReferenceFoundNowhereIsLoadedFromThePathTheCacheRemembers()
		{
			string name = "Missing.Lib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
			AssemblyNameCache.set_good(name, Path.Combine(Folder, "SampleRef.dll"));
			ValueBoxer.Locator = new ReferenceFolders { Mode = AssemblyOptions.DoNotAsk };
			try
			{
				Assert.Equal("SampleRef", ValueBoxer.box(name).AssemblyName());
				AssemblyNameCache.SaveCache();
				XmlDocument saved = XmlHelpers.LoadXmlDocument(TextConstants.cache_file);
				Assert.Equal(Path.Combine(Folder, "SampleRef.dll"), saved.DocumentElement.SelectSingleNode(TextConstants.cache_section + "/" + XmlConvert.EncodeName(name) + "/@" + TextConstants.cache_value).Value);
			}
			finally
			{
				ValueBoxer.Locator = null;
				AssemblyNameCache.RemoveCacheEntry(name);
				AssemblyNameCache.SaveCache();
			}
		}

		[Fact]
		public void TheSearchFindsTheFileOfTheNameInTheFoldersAndTheirSubfoldersWhenMarked()
		{
			string root = Path.Combine(Path.GetTempPath(), "AssemblyLocatorTests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "lib"));
			File.Copy(Path.Combine(Folder, "SampleRef.dll"), Path.Combine(root, "lib", "SampleRef.dll"));
			try
			{
				Assert.Null(AssemblyLocator.ResolveAssemblyPath(SampleRef, new[] { root }, null));
				Assert.Equal(Path.Combine(root, "lib", "SampleRef.dll"), AssemblyLocator.ResolveAssemblyPath(SampleRef, new[] { root + "*" }, null));
				Assert.Null(AssemblyLocator.ResolveAssemblyPath(SampleRef.Replace("1.0.0.0", "2.0.0.0"), new[] { root + "*" }, null));
				// a folder named relative to the current one
				string current = Environment.CurrentDirectory;
				Environment.CurrentDirectory = Path.GetDirectoryName(root);
				try
				{
					Assert.Equal(Path.Combine(Path.GetFileName(root), "lib", "SampleRef.dll"), AssemblyLocator.ResolveAssemblyPath(SampleRef, new[] { Path.GetFileName(root) + "*" }, null));
				}
				finally
				{
					Environment.CurrentDirectory = current;
				}
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Theory]
		[InlineData("A.B[[C, D]], E", true, "A.B[[C, D]]", " E")]
		[InlineData(null, false, null, null)]
		public void TypeAndAssemblySplitAtTheFirstCommaOutsideBrackets(string text, bool split, string type, string assembly)
		{
			string t, a;
			Assert.Equal(split, TypeNameFormatter.SplitTypeAndAssembly(text, out t, out a));
			Assert.Equal(type, t);
			Assert.Equal(assembly, a);
		}
	}
}
