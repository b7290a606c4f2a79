/*
 * Builds the in-memory output for one assembly. Lazily created hashtables and lists hold token
 * maps, string entries and heap caches, and a BinaryWriter over a MemoryStream receives the user
 * string heap. GetUserStringIndex appends each distinct string once and returns the same token on
 * later calls, keyed through UserStringCache. WriteStatistics compares the counts in Statistics
 * with totals taken from the code store and writes each pair with its ratio. Reset empties the
 * maps and discards the caches, stream and writer so the next access builds fresh ones, while
 * Entries, ExtraEntries, Statistics and the assembly are left as they are.
 */
#region Using

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
#endregion

namespace App.Resources
{
    /// <summary>
    /// Collects the heaps and lookup tables that are written for an assembly
    /// and reports how much of the original metadata was kept.
    /// </summary>
    
    #region Files Content Generators

    public class AssemblyWriter
    {
        #region Fields

        /// <summary>
        /// Read from StringTable once, when the class is first used.
        /// </summary>
        public static readonly string AssemblyText1 = (string)StringTable.DecodeRange26680Length30();
        public static readonly string AssemblyText2 = (string)StringTable.DecodeRange29362Length30();
        public static readonly string AssemblyText3 = (string)StringTable.DecodeRange23832Length36();
        public static readonly string AssemblyText4 = (string)StringTable.DecodeRange22810Length16();
        public static readonly string AssemblyText5 = (string)StringTable.DecodeRange22326Length26();

        /// <summary>
        /// Created on first TokenMap access. Reset clears it but keeps the same instance, so a
        /// reference taken earlier stays valid and then sees an empty table.
        /// </summary>
        private Hashtable tokenMap;
        /// <summary>
        /// Filled through SetStringEntry under PeFile.MetadataReader.ss keys. Like tokenMap, Reset
        /// empties it but does not replace it.
        /// </summary>
        private Hashtable stringEntries;
        private BoxedValue codeStore;
        private ir assembly;
        /// <summary>
        /// Set only by the three-argument constructor; the two-argument constructor leaves it
        /// false.
        /// </summary>
        internal readonly bool EmitDebugInfo;
        private ArrayList entries;
        private ArrayList extraEntries;
        /// <summary>
        /// Backs Writer. It stays null until the first OutputStream access, which seeds it with one
        /// zero byte.
        /// </summary>
        private MemoryStream outputStream;
        private Hashtable userStringCache;
        private BinaryWriter writer;
        private Hashtable blobCache;
        private Hashtable signatureCache;
        private Hashtable guidCache;
        private Hashtable codedIndexCache;
        private ArrayList extraItems;
        private string outputName;
        /// <summary>
        /// Assigned only through TokenTable; Reset sets it back to null.
        /// </summary>
        private int[] tokenTable;
        /// <summary>
        /// Created with the instance and never replaced, so Statistics is never null. Reset keeps
        /// its counts, and WriteStatistics may overwrite its eug value.
        /// </summary>
        private ls statistics = new ls();

        #endregion

        #region Constructors

        public AssemblyWriter(BoxedValue codeStore, ir assembly)
        {
            this.codeStore = codeStore;
            this.assembly = assembly;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, so codeStore and assembly are set before
        /// EmitDebugInfo.
        /// </summary>
        public AssemblyWriter(BoxedValue codeStore, ir assembly, bool emitDebugInfo)
            : this(codeStore, assembly)
        {
            EmitDebugInfo = emitDebugInfo;
        }

        #endregion

        #region Properties

        internal ir Assembly
        {
            get { return assembly; }
        }

        public ls Statistics
        {
            get { return statistics; }
        }

        /// <summary>
        /// Assigning null is allowed: the next get creates an empty table.
        /// </summary>
        public Hashtable TokenMap
        {
            get
            {
                if (tokenMap == null)
                {
                    tokenMap = new Hashtable();
                }
                return tokenMap;
            }
            set { tokenMap = value; }
        }

        public Hashtable StringEntries
        {
            get
            {
                if (stringEntries == null)
                {
                    stringEntries = new Hashtable();
                }
                return stringEntries;
            }
        }

        public ArrayList Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = new ArrayList();
                }
                return entries;
            }
        }

        public ArrayList ExtraEntries
        {
            get
            {
                if (extraEntries == null)
                {
                    extraEntries = new ArrayList();
                }
                return extraEntries;
            }
        }

        public MemoryStream OutputStream
        {
            get
            {
                if (outputStream == null)
                {
                    outputStream = new MemoryStream();
                    // The single zero byte makes the first heap entry start at position 1.
                    // GetUserStringIndex subtracts one from the position, so that first entry is
                    // passed offset 0.
                    outputStream.Write(new byte[1], 0, 1);
                }
                return outputStream;
            }
            set { outputStream = value; }
        }

        internal Hashtable UserStringCache
        {
            get
            {
                if (userStringCache == null)
                {
                    userStringCache = new Hashtable();
                }
                return userStringCache;
            }
        }

        /// <summary>
        /// Wraps whatever OutputStream holds at the first access. Setting OutputStream later does
        /// not move the writer to the new stream until Reset clears writer, so the stream must be
        /// set before Writer is first used.
        /// </summary>
        internal BinaryWriter Writer
        {
            get
            {
                if (writer == null)
                {
                    writer = new BinaryWriter(OutputStream);
                }
                return writer;
            }
        }

        public Hashtable BlobCache
        {
            get
            {
                if (blobCache == null)
                {
                    blobCache = new Hashtable();
                }
                return blobCache;
            }
        }

        internal Hashtable SignatureCache
        {
            get
            {
                if (signatureCache == null)
                {
                    signatureCache = new Hashtable();
                }
                return signatureCache;
            }
        }

        internal Hashtable GuidCache
        {
            get
            {
                if (guidCache == null)
                {
                    guidCache = new Hashtable();
                }
                return guidCache;
            }
        }

        internal Hashtable CodedIndexCache
        {
            get
            {
                if (codedIndexCache == null)
                {
                    codedIndexCache = new Hashtable();
                }
                return codedIndexCache;
            }
        }

        public ArrayList ExtraItems
        {
            get
            {
                if (extraItems == null)
                {
                    extraItems = new ArrayList();
                }
                return extraItems;
            }
        }

        public string OutputName
        {
            get { return outputName; }
            set { outputName = value; }
        }

        public int[] TokenTable
        {
            get { return tokenTable; }
            set { tokenTable = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the user string heap token of the value, adding it to the heap when it is new.
        /// </summary>
        internal int GetUserStringIndex(string value)
        {
            // A repeated value returns its cached token without writing anything, so each distinct
            // string is stored once. A null value throws from the Hashtable lookup.
            if (UserStringCache.Contains(value))
            {
                return (int)UserStringCache[value];
            }
            BinaryWriter heapWriter = Writer;
            int position = (int)heapWriter.BaseStream.Position;
            // The token is computed from the position before any bytes are written, so it refers
            // to the start of this entry's length prefix.
            int token = PeFile.MetadataReader.fxj(PeFile.MetadataReader.TableKind.UserString, position - 1);
            byte terminator = 0;
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            // The length counts the UTF-16 bytes plus the trailing byte. For "ab" that is 4 + 1 =
            // 5, and the prefix is followed by the four character bytes and the zero terminator.
            heapWriter.Write(PeFile.MetadataReader.CompressUInt(bytes.Length + 1));
            heapWriter.Write(bytes);
            heapWriter.Write(terminator);
            UserStringCache[value] = token;
            return token;
        }

        /// <summary>
        /// Does nothing when the table was never created, and does not create it.
        /// </summary>
        public void RemoveStringEntry(PeFile.MetadataReader.ss key)
        {
            if (stringEntries != null)
            {
                stringEntries.Remove(key);
            }
        }

        /// <summary>
        /// Overwrites any value already stored under the same key.
        /// </summary>
        public void SetStringEntry(PeFile.MetadataReader.ss key, string value)
        {
            if (stringEntries == null)
            {
                stringEntries = new Hashtable();
            }
            stringEntries[key] = value;
        }

        /// <summary>
        /// Writes how many rows of each table were kept compared with the original assembly.
        /// </summary>
        public void WriteStatistics(MessageWriter output)
        {
            // Each WriteRatio in the first block pairs a field of total with the same-named field
            // of statistics, as whole and part.
            var total = codeStore.brg().euz().fxk();

            output.Delete((string)StringTable.DecodeRange18668Length108());
            output.Delete((string)StringTable.DecodeRange95122Length44());
            output.Delete((string)StringTable.DecodeRange18668Length108());
            output.Delete((string)StringTable.DecodeRange92954Length106());
            output.Delete((string)StringTable.DecodeRange18668Length108());
            WriteRatio(output, StringTable.DecodeRange89572Length82(), total.etw, statistics.etw);
            WriteRatio(output, StringTable.DecodeRange86448Length82(), total.etx, statistics.etx);
            WriteRatio(output, StringTable.DecodeRange82582Length82(), total.etz, statistics.etz);
            WriteRatio(output, StringTable.DecodeRange78910Length82(), total.ety, statistics.ety);
            WriteRatio(output, StringTable.DecodeRange75688Length82(), total.eua, statistics.eua);
            WriteRatio(output, StringTable.DecodeRange120758Length82(), total.eub, statistics.eub);
            WriteRatio(output, StringTable.DecodeRange70236Length82(), total.euc, statistics.euc);
            WriteRatio(output, StringTable.DecodeRange103368Length82(), total.euf, statistics.euf);
            WriteRatio(output, StringTable.DecodeRange64166Length82(), total.eud, statistics.eud);
            WriteRatio(output, StringTable.DecodeRange60758Length82(), total.eue, statistics.eue);
            output.Delete((string)StringTable.DecodeRange58100Length108());
            output.Delete((string)StringTable.DecodeRange18668Length108());
            output.Delete(string.Format((string)StringTable.DecodeRange53954Length64(), StringTable.gyg(), statistics.euh));
            output.Delete(string.Format((string)StringTable.DecodeRange52098Length64(), StringTable.gyg(), statistics.eui));
            output.Delete(string.Format((string)StringTable.DecodeRange49200Length64(), StringTable.gyg(), statistics.euj));
            output.Delete((string)StringTable.DecodeRange18668Length108());

            // The second block is written only when euo, eup or euq is nonzero. Here both values
            // come from statistics: with euo = 40 and euk = 10, the ratio printed is 0.25.
            if (statistics.euo != 0 || statistics.euq != 0 || statistics.eup != 0)
            {
                output.Delete((string)StringTable.DecodeRange47106Length108());
                WriteRatio(output, StringTable.DecodeRange87970Length82(), statistics.euo, statistics.euk);
                WriteRatio(output, StringTable.DecodeRange70078Length82(), statistics.eup, statistics.eul);
                WriteRatio(output, StringTable.DecodeRange37100Length82(), statistics.euq, statistics.eum);
                WriteRatio(output, StringTable.DecodeRange33372Length82(), statistics.eur, statistics.eun);
                output.Delete((string)StringTable.DecodeRange18668Length108());
            }

            // A zero eug is replaced by total.eug before printing, and that replacement stays in
            // statistics. With total.eug = 1000 the line then shows 1000, 1000 and a ratio of 1.
            // With total.eug also 0, the ratio is 0.
            if (statistics.eug == 0)
            {
                statistics.eug = total.eug;
            }
            // With statistics.eug = 250 and total.eug = 1000, the ratio is 0.25.
            float kept = statistics.eug != 0 ? (float)statistics.eug / (float)total.eug : 0f;
            output.Delete(string.Format((string)StringTable.DecodeRange17210Length82(), total.eug, statistics.eug, kept));
            output.Delete((string)StringTable.DecodeRange18668Length108());
        }

        /// <summary>
        /// Format argument 0 is the whole, 1 is the part and 2 is their quotient. For a whole of
        /// 200 and a part of 50 the ratio is 0.25, and a whole of zero gives 0 instead of dividing.
        /// Both values go through Convert.ToSingle, so any numeric type is accepted.
        /// </summary>
        private static void WriteRatio(MessageWriter output, object format, object whole, object part)
        {
            float wholeValue = Convert.ToSingle(whole);
            float ratio = wholeValue != 0 ? Convert.ToSingle(part) / wholeValue : 0f;
            output.Delete(string.Format((string)format, whole, part, ratio));
        }

        /// <summary>
        /// Clears the tables and caches so that the writer can be used again.
        /// </summary>
        public void Reset()
        {
            // tokenMap and stringEntries are emptied but kept, so callers holding them see empty
            // tables. The other caches are emptied and nulled, so their getters build new ones.
            if (tokenMap != null)
            {
                tokenMap.Clear();
            }
            if (stringEntries != null)
            {
                stringEntries.Clear();
            }
            if (codedIndexCache != null)
            {
                codedIndexCache.Clear();
                codedIndexCache = null;
            }
            if (signatureCache != null)
            {
                signatureCache.Clear();
                signatureCache = null;
            }
            if (guidCache != null)
            {
                guidCache.Clear();
                guidCache = null;
            }
            if (extraItems != null)
            {
                extraItems.Clear();
                extraItems = null;
            }
            if (userStringCache != null)
            {
                userStringCache.Clear();
                userStringCache = null;
            }
            if (blobCache != null)
            {
                blobCache.Clear();
                blobCache = null;
            }
            // Dropping outputStream and writer together keeps them paired: the next Writer access
            // wraps a fresh stream that again starts with its one zero byte.
            tokenTable = null;
            outputStream = null;
            writer = null;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// A field holder. The one-argument constructor sets exclude, IncludeMembers and
        /// IncludeBodies to true and sets Pattern to null.
        /// </summary>
        public class MemberFilter
        {
            public string Pattern;
            public CustomAttribute Target;
            public bool exclude = true;
            public bool IncludeMembers = true;
            public bool IncludeBodies = true;

            public MemberFilter(CustomAttribute target, bool exclude, bool includeMembers, bool includeBodies, string pattern)
            {
                Target = target;
                this.exclude = exclude;
                IncludeMembers = includeMembers;
                IncludeBodies = includeBodies;
                Pattern = pattern;
            }

            public MemberFilter(CustomAttribute target)
                : this(target, true, true, true, null)
            {
            }
        }

        #endregion
    }

    #endregion

}
