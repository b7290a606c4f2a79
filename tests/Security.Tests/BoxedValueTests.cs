using System;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Resources;
using Xunit;

namespace Security.Tests
{
	public class BoxedValueTests
	{
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		static BoxedValue Sample { get { return ValueBoxer.LoadAssembly(PeFileTests.SamplePath); } }

		static MetadataType Type(BoxedValue assembly, string name)
		{
			return assembly.GetTypeDefinitions(true).Single(t => t.Name() == name);
		}

		static MethodEntity Method(MetadataType type, string name)
		{
			return type.Methods().Single(m => m.Name() == name);
		}

		[Fact]
		public void SampleListsWhatItDeclares()
		{
			var assembly = Sample;
			var types = typeof(Sample.Widget).Assembly.GetTypes();
			Assert.Equal("Sample", assembly.AssemblyName());
			Assert.Equal(new[] { "Sample", "Sample.Extra" }, assembly.GetTypeNames().OrderBy(n => n));
			Assert.Equal(types.Select(t => t.Name).Concat(new[] { "<Module>" }).OrderBy(n => n), assembly.GetTypeDefinitions(true).Select(t => t.Name()).OrderBy(n => n));
			var widget = Type(assembly, "Widget");
			Assert.Same(widget, Type(assembly, "Part").OuterType());
			Assert.True(widget.IsClass() && Type(assembly, "IWidget").IsInterface() && Type(assembly, "Color").IsEnum() && Type(assembly, "Point").IsValueType());
			Assert.False(widget.IsValueType() || Type(assembly, "Point").IsEnum() || Type(assembly, "Changed").IsInterface());
			Assert.Equal(typeof(Sample.Widget).GetNestedTypes(All).Select(t => t.Name).OrderBy(n => n), widget.NestedTypes().Select(t => t.Name()).OrderBy(n => n));
			Assert.Equal(typeof(Sample.Widget).GetMethods(All).Select(m => m.Name).Concat(new[] { ".ctor" }).OrderBy(n => n), widget.Methods().Select(m => m.Name()).OrderBy(n => n));
			Assert.Equal(typeof(Sample.Widget).GetFields(All).Select(f => f.Name).OrderBy(n => n), widget.Fields().Select(f => f.Name()).OrderBy(n => n));
			Assert.Equal(new[] { "Name" }, widget.Properties().Select(p => p.Name()));
			Assert.Equal("OnChanged", widget.Events().Single().Name());
			Assert.Equal(new[] { "add_OnChanged", "remove_OnChanged" }, widget.Events().Single().GetMethodSemantics().Select(s => s.Method.Name()).OrderBy(n => n));
			Assert.Equal("IWidget", assembly.GetInterfaces(widget).Single().Name());
			Assert.Equal(new[] { "T" }, Type(assembly, "Box`1").GenericArguments().Cast<TableEntry>().Select(p => p.Name()));
			var note = ((TableEntry)widget).GetCustomAttributes().Single();
			Assert.Equal("NoteAttribute", ((MethodEntity)note.Constructor()).OuterType().Name());
			var arguments = note.Arguments();
			Assert.Equal(new object[] { "widget", 3 }, arguments.Take(2).Select(a => a.Value));
			Assert.Equal("Related", arguments[2].FieldName);
			Assert.True(arguments[2].IsNamed());
			// A Type argument is its serialized name.
			Assert.Equal("Sample.Point", arguments[2].Value);
			// A boxed char above U+7FFF keeps its value.
			Assert.Equal('\u8A9E', ((CustomAttribute.CustomAttributeArgument)((TableEntry)Type(assembly, "Gadget")).GetCustomAttributes().Single().Arguments()[2].Value).Value);
			Assert.Equal(new[] { "mscorlib", "SampleRef" }, assembly.GetAssemblyReferences().Select(r => r.Name()).OrderBy(n => n));
			Assert.Equal(new[] { "Sample.Strings.resources" }, assembly.ManifestResourceNames());
			var statistics = assembly.GetStatistics();
			Assert.Equal(types.Length + 1, statistics.TypeCount);
			Assert.Equal(types.Sum(t => t.GetMethods(All).Length + t.GetConstructors(All).Length), statistics.MethodCount);
			Assert.Equal(types.Sum(t => t.GetFields(All).Length), statistics.FieldCount);
			Assert.Equal(types.Sum(t => t.GetProperties(All).Length), statistics.PropertyCount);
			Assert.Equal(2, statistics.NamespaceCount);
			Assert.Equal(2, statistics.AssemblyReferenceCount);
		}

		[Fact]
		public void SignatureDecoderGivesParameterReturnFieldAndGenericTypes()
		{
			var assembly = Sample;
			var widget = Type(assembly, "Widget");
			var run = Method(widget, "Run");
			Assert.Equal(8, ((PrimitiveTypeSignature)run.ReturnType()).ElementTypeCode());
			Assert.Equal("count", run.GetParameters().Single().Name());
			Assert.True(run.IsPublic());
			Assert.True(run.HasThis());
			Assert.False(Method(Type(assembly, "Helper"), "Hello").HasThis());
			// Func<int, int>: a generic instance of a TypeRef with two primitive arguments.
			var scale = Method(widget, "Scale").ReturnType();
			Assert.Equal("Func`2", scale.Name());
			Assert.Equal(new byte[] { 8, 8 }, scale.GenericArguments().Select(a => ((PrimitiveTypeSignature)a).ElementTypeCode()));
			Assert.Equal(((TableEntry)Type(assembly, "Point")).MetadataToken(), ((TableEntry)Method(widget, "Points").ReturnType().GenericArguments().Single()).MetadataToken());
			var box = Type(assembly, "Box`1").Fields();
			Assert.IsType<GenericTypeParameter>(box.Single(f => f.Name() == "Item").FieldType());
			Assert.IsType<GenericTypeParameter>(box.Single(f => f.Name() == "Items").FieldType().GenericArguments().Single());
			Assert.Equal("Changed", widget.Events().Single().GetEventType().Name());
			Assert.Equal(14, ((PrimitiveTypeSignature)widget.Properties().Single().GetDeclaringType()).ElementTypeCode());
		}

		[Fact]
		public void MethodBodyOfTheModelNamesItsArgumentsAndLocals()
		{
			var assembly = Sample;
			var run = Method(Type(assembly, "Widget"), "Run");
			var body = assembly.MetadataReader().GetMethodBody(run);
			Assert.Equal(typeof(Sample.Widget).GetMethod("Run").GetMethodBody().GetILAsByteArray().Length, body.GetCount());
			// ldarg.s 4 of an instance method is its fourth parameter, as argument 0 is this.
			var last = Method(Type(assembly, "Widget"), "Last");
			Assert.Same(last.GetParameters()[3], assembly.MetadataReader().GetMethodBody(last).Cast<EntryRecord>().Single(r => r.Kind.ToString() == "ldarg.s").Value);
			Assert.Equal(typeof(Sample.Widget).GetMethod("Run").GetMethodBody().LocalVariables.Count, body.GetKeys().Length);
			Assert.Equal(8, ((PrimitiveTypeSignature)body.GetKeys()[0]).ElementTypeCode());
		}

		[Fact]
		public void NameFormatterWritesTheStyleTextsAroundTheNames()
		{
			var widget = Type(Sample, "Widget");
			Assert.Equal("Sample" + StringTable.NamespaceSeparator() + "Widget" + StringTable.NestedTypeSeparator() + "Part", Type(Sample, "Part").FullName());
			string int32 = StringTable.Dot() + StringTable.Int32Keyword();
			Assert.Equal("Run" + StringTable.OpenParen() + int32 + StringTable.CloseParen() + StringTable.ReturnTypeSeparator() + int32,
				BoxedValue.FormatItemName(Method(widget, "Run"), ValueTypeCode.Reference));
			Assert.EndsWith(StringTable.ReturnTypeSeparator() + "System" + StringTable.Dot() + "Func" + StringTable.GenericOpen() + StringTable.Int32Keyword() + StringTable.Comma() + StringTable.Int32Keyword() + StringTable.GenericClose(),
				BoxedValue.FormatItemName(Method(widget, "Scale"), ValueTypeCode.Reference));
			Assert.Equal("Box" + StringTable.GenericListOpen() + "T" + StringTable.GenericListClose(), Type(Sample, "Box`1").DisplayName());
		}

		[Fact]
		public void TypeReferenceResolvesInTheReferencedAssembly()
		{
			var shape = (TypeReference)Type(Sample, "Widget").BaseType();
			var resolved = shape.ResolvedType();
			Assert.Equal("SampleRef", resolved.Module().AssemblyName());
			Assert.Equal(PeFile.MetadataReader.TableKind.TypeDef, resolved.Row.Table().Kind());
			Assert.Equal("Area", resolved.Methods().Single(m => !m.IsSpecialName()).Name());
		}

		[Fact]
		public void ReferenceThatCannotBeResolvedGivesNull()
		{
			// The copy names an assembly that exists nowhere.
			byte[] bytes = File.ReadAllBytes(PeFileTests.SamplePath);
			byte[] name = System.Text.Encoding.ASCII.GetBytes("SampleRef\0");
			for (int i = 0; i + name.Length <= bytes.Length; i++)
			{
				if (bytes.Skip(i).Take(name.Length).SequenceEqual(name))
					System.Text.Encoding.ASCII.GetBytes("SampleXyz").CopyTo(bytes, i);
			}
			string dir = Path.Combine(Path.GetTempPath(), "BoxedValueTests");
			Directory.CreateDirectory(dir);
			string copy = Path.Combine(dir, "Sample.dll");
			File.WriteAllBytes(copy, bytes);
			var assembly = ValueBoxer.LoadAssembly(copy);
			var missing = assembly.GetAssemblyReferences().Single(r => r.Name() == "SampleXyz");
			Assert.Null(ValueBoxer.LoadAssembly(missing));
			Assert.Null(((TypeReference)Type(assembly, "Widget").BaseType()).ResolvedType());
		}
	}
}
