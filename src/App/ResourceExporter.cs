/*
 * Builds a two-table DataSet from an assembly image. The first table gets the non-blank strings
 * from the metadata user-string heap. The second gets the non-empty string entries of matching
 * manifest resources, keyed by resource file and entry name. BuildDataSet gets the schema from
 * GetDataSource and then fills it from both readers. Table names are fixed once by the static
 * constructor.
 */
using JalveVex.Windows.Forms;
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using App.Resources;
using AssemblyImage = App.Resources.BoxedValue;
using StreamHeader = App.Resources.PeFile.StreamEntry;
using StreamKind = App.Resources.PeFile.StreamIndex;

namespace App
{
	internal class ResourceExporter
	{
		/// <summary>
		/// Both names come from ResourceLookup in the static constructor, which runs before any
		/// method here, so creating and fetching a table always use the same name.
		/// </summary>
		static readonly string TableName;
		static readonly string ResourceTableName;

		static ResourceExporter()
		{
			TableName =(string)ResourceLookup.zn();
			ResourceTableName =(string)ResourceLookup.zo();
		}
		/// <summary>
		/// Returns the first stream whose Name3 equals name, or null when none matches.
		/// </summary>
		static StreamHeader FindStream(AssemblyImage assembly, string name)
		{
			for(int i=0; i<assembly.MetadataReader().Metadata().GetRoot().Streams().Count; i++)
			{
				if ((assembly.MetadataReader().Metadata().GetRoot().Streams()[i] as StreamHeader).Name3 == name)
					return assembly.MetadataReader().Metadata().GetRoot().Streams()[i] as StreamHeader;
			}
			return null;
		}
		/// <summary>
		/// True only for a non-empty string made entirely of ' ' characters. For example, "   "
		/// gives true, while null, "" or a tab give false.
		/// </summary>
		static bool IsBlackStirng(string s)
		{
			if (s!= null && s!= string.Empty)
			{
				string bl=new string(' ',s.Length);
				return s.Equals(bl);
			}
			return false;
		}
		static ArrayList GetListBoxItems(AssemblyImage feedAssembly)
		{
			StreamHeader header=feedAssembly.MetadataReader().Metadata().GetRoot().GetStream(StreamKind.UserStrings);
			ArrayList result = new ArrayList();
			if (header != null)
			{
				BinaryReader reader=feedAssembly.MetadataReader().GetReader();
				int inc=2;
				// Starts one byte past the heap start. Each pass reads a compressed length and
				// that many bytes, which leaves offset at the next entry.
				long offset =header.DataStart()+1;
				while (offset < header.DataStart() + header.Length())
				{
					reader.BaseStream.Position=offset;
					int charcount =PeFile.MetadataReader.ReadCompressedInt(reader);
					byte[] nameBytes = reader.ReadBytes(charcount);
					offset =reader.BaseStream.Position;
					// Rounds the byte count down to even so only whole UTF-16 code units are
					// decoded. For example, 7 bytes become 6 and yield 3 characters.
					int len=nameBytes.Length / (inc) * (inc);
					string name=System.Text.Encoding.Unicode.GetString(nameBytes, 0, len);
					// Drops empty and all-space strings and keeps duplicates.
					if (name !=null && name != string.Empty && !IsBlackStirng(name))
					{
						result.Add(name);
					}
				}
			}
			return result;
		}
		static NameValueCollection GetResLocNames(AssemblyImage mainForm)
		{
			NameValueCollection result = new NameValueCollection();
			if (mainForm != null)
			{
				string [] files = mainForm.ManifestResourceNames();
				foreach(string fileName in files)
				{
					if (Path.GetExtension(fileName).ToUpper() == (string)ResourceLookup.xv())
					{
						Stream resourceReader=  mainForm.GetManifestResource(fileName);
						// An exception while reading a resource is swallowed, so that file keeps
						// only the entries added before the failure.
						try
						{
							ResourceReader reader = new ResourceReader(resourceReader);
							try
							{
								System.Collections.IDictionaryEnumerator dict=  reader.GetEnumerator();
								while (dict.MoveNext())
								{
									string val =dict.Value as string;
									if (val!= null && val != string.Empty)
									{
										// The key is the file name, "_" and the entry key. A
										// repeated key replaces the earlier value.
										string key = fileName +"_" + dict.Key as string;
										result[key]=val;
									}
								}
							}
							finally
							{
								reader.Close();
							}
						}
                        catch { }
					}
				}
			}
			return result;
		}
		static DataSet GetDataSource()
		{
			DataSet set = new DataSet("ResViewFeed");
			set.CaseSensitive=true;
			DataTable table = new DataTable(TableName);
			table.CaseSensitive=true;
			DataColumn col =new DataColumn("Value",typeof(string));
			table.Columns.Add(col);
			// Adds one string column per installed Win32 culture, named by culture name, after the
			// fixed columns.
			CultureInfo[] cultures =System.Globalization.CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
			for(int i = 0; i < cultures.Length; i++) 
			{
				DataColumn newColumn = new DataColumn(cultures[i].Name, typeof(string));
				table.Columns.Add(newColumn);
			}
			DataTable resTable =new DataTable(ResourceTableName);
			resTable.CaseSensitive=true;
			DataColumn col1 = new DataColumn("Key", typeof(string));
			DataColumn col2 = new DataColumn("Value",typeof(string));
			resTable.Columns.Add(col1);
			resTable.Columns.Add(col2);
			for(int i = 0; i < cultures.Length; i++) 
			{
				resTable.Columns.Add(new DataColumn(cultures[i].Name, typeof(string)));
			}
			set.Tables.AddRange(new DataTable[]{table, resTable});
			return set;
		}
		internal static DataSet BuildDataSet(AssemblyImage feedAssembly)
		{
			DataSet ds =GetDataSource();
			ArrayList vals = GetListBoxItems(feedAssembly);
			DataTable table =ds.Tables[TableName];
			for(int i=0;i<vals.Count;i++)
			{
				// Only the first column is filled here; culture columns stay null.
				table.Rows.Add(new object[]{vals[i]});
			}
			NameValueCollection resDict =GetResLocNames(feedAssembly);
			DataTable resTable =ds.Tables[ResourceTableName];
			String[] keys= resDict.AllKeys;
			for(int i=0; i<keys.Length;i++)
			{
				resTable.Rows.Add(new object[]{keys[i], resDict[keys[i]]});
			}
			// Marks all added rows unchanged, so later edits show as changes against this loaded
			// state.
			ds.AcceptChanges();
			return ds;
		}
	}
}
