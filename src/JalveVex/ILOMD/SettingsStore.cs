using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Win32;

namespace JalveVex.ILOMD
{
	/// <summary>
	/// Keeps an object's settings in the user's registry (Mono keeps it under ~/.mono/registry):
	/// each public read-write property is a value in its type converter's text; a property whose
	/// content is serialized (DecompileToFileOptions) is a sub-key.
	/// </summary>
	internal static class SettingsStore
	{
		internal static readonly string RootKey = @"Software\" + AssemblyInfoHelper.GetProductName(typeof(SettingsStore).Assembly);

		/// <summary>Sets the stored values on target; false when nothing is stored under name.</summary>
		public static bool Load(object target, string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RootKey + @"\" + name))
			{
				if (key == null)
					return false;
				Read(key, target);
				return true;
			}
		}

		public static void Save(object target, string name)
		{
			Write(RootKey + @"\" + name, target);
		}

		internal static void Write(string keyName, object target)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
			{
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(target))
				{
					if (IsContent(property))
						Write(keyName + @"\" + property.Name, property.GetValue(target));
					else if (!property.IsReadOnly)
						key.SetValue(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(target)) ?? string.Empty);
				}
			}
		}

		private static void Read(RegistryKey key, object target)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(target))
			{
				if (IsContent(property))
				{
					using (RegistryKey sub = key.OpenSubKey(property.Name))
					{
						if (sub != null)
							Read(sub, property.GetValue(target));
					}
				}
				else if (!property.IsReadOnly)
				{
					string text = key.GetValue(property.Name) as string;
					if (text != null)
						property.SetValue(target, property.Converter.ConvertFromInvariantString(text));
				}
			}
		}

		private static bool IsContent(PropertyDescriptor property)
		{
			return property.SerializationVisibility == DesignerSerializationVisibility.Content;
		}
	}

	/// <summary>Registers a plug-in under its own registry key, with its settings as they are.</summary>
	internal static class RegistrySettings
	{
		public static void Register(object plugin, string keyName)
		{
			SettingsStore.Write(keyName, plugin);
		}
	}

	/// <summary>The company and product an assembly names; its simple name where it names none.</summary>
	internal static class AssemblyInfoHelper
	{
		public static string GetCompanyName(Assembly assembly)
		{
			AssemblyCompanyAttribute attribute = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
			return attribute != null && attribute.Company.Length != 0 ? attribute.Company : assembly.GetName().Name;
		}

		public static string GetProductName(Assembly assembly)
		{
			AssemblyProductAttribute attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
			return attribute != null && attribute.Product.Length != 0 ? attribute.Product : assembly.GetName().Name;
		}
	}
}
