/*
 * Builds three lookup tables once, in the constructor, and then gives read access to them through
 * ICodeMapper. Six boxed values go in first, under keys 0 to 5. Next, a list of 759 TypeEntry
 * records is handed to TypeTableLoader._generateTables along with the boxed values and the
 * metadataTypes dictionary. Last, each RecordType key is paired with a parent RecordCode and a
 * PropertyDefinition fetched from metadataTypes. The pair step reads metadataTypes, so it must run
 * after the table load. The getters return delegates that read the dictionaries when they are
 * invoked, so a missing key throws at invocation, not when the getter is called.
 */
using System;
using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// The constructor fills all three dictionaries, and no member of this class writes to them
    /// after it returns. The public members only read them, so once built an instance acts as a
    /// fixed lookup for codes, record pairs and the key-0 boxed value.
    /// </summary>
    public class TypeMap : ICodeMapper
    {
        /// <summary>
        /// Keyed by small integers. LoadBoxedValues writes keys 0 through 5 and GetHandler reads
        /// key 0. The same dictionary instance is passed to TypeTableLoader._generateTables, so
        /// that call receives it as well.
        /// </summary>
        private readonly Dictionary<int, BoxedValue> boxedValues;
        /// <summary>
        /// Maps each RecordType key to its parent code and property. A key can hold null when its
        /// pair was created with no property name. That is not the same as a key that was never
        /// set: the first gives null through GetRecordPairMap, the second throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RecordType, Tuple<RecordCode, PropertyDefinition>> recordPairs;
        /// <summary>
        /// Indexed by RecordCode. Nothing in this class assigns into it, so its entries come from
        /// TypeTableLoader._generateTables. CreatePair and the GetCodeMap delegate both index it
        /// directly and throw KeyNotFoundException for any code that call did not add.
        /// </summary>
        private readonly Dictionary<RecordCode, MetadataType> metadataTypes;

        /// <summary>
        /// The three fields must exist before the Load calls because each Load method writes to or
        /// reads from them. The Load calls follow data dependencies: boxed values first, then the
        /// table load, which receives boxedValues, then record pairs, which read metadataTypes.
        /// </summary>
        public TypeMap()
        {
            // The dictionaries use default equality for their keys, so RecordCode and RecordType
            // keys compare by underlying value. Two casts from the same number, such as
            // (RecordCode)50 written on two different lines, are the same key.
            boxedValues = new Dictionary<int, BoxedValue>();
            metadataTypes = new Dictionary<RecordCode, MetadataType>();
            // recordPairs is created last of the three, but the order of these three assignments
            // does not matter. Only LoadRecordPairs writes to it, and that runs after the other
            // two dictionaries are filled.
            recordPairs = new Dictionary<RecordType, Tuple<RecordCode, PropertyDefinition>>();
            // Runs first so that keys 0 to 5 already exist when boxedValues is handed to the table
            // loader inside LoadTypeTables.
            LoadBoxedValues();
            // Must come before LoadRecordPairs. CreatePair indexes metadataTypes[parent], and
            // without this call having added the codes, every pair that has a property name would
            // throw KeyNotFoundException.
            LoadTypeTables();
            // If any CreatePair call throws, the exception escapes the constructor and no TypeMap
            // instance is produced. There is no partial recovery, and no pairs after the failing
            // line are stored.
            LoadRecordPairs();
        }

        /// <summary>
        /// Returns a delegate over the live dictionary, not a copy, so callers see metadataTypes as
        /// it is when they invoke it. For example, GetCodeMap()((RecordCode)694) returns the
        /// MetadataType stored under code 694. Any code not present in the dictionary throws
        /// KeyNotFoundException at that point, not when GetCodeMap is called.
        /// </summary>
        public Func<RecordCode, MetadataType> GetCodeMap()
        {
            // The lambda reads the field through this instance. A caller holding the delegate
            // therefore keeps the TypeMap and its dictionaries reachable for as long as it keeps
            // the delegate.
            return type => metadataTypes[type];
        }

        /// <summary>
        /// The returned function has three outcomes. Keys whose pair had a property name give a
        /// tuple. Keys 34, 36, 39 and 61 to 64 give null. Keys never assigned throw
        /// KeyNotFoundException; these are 137 and anything outside 1 to 268. Callers must check
        /// for null before reading Item1 or Item2.
        /// </summary>
        public Func<RecordType, Tuple<RecordCode, PropertyDefinition>> GetRecordPairMap()
        {
            // As with GetCodeMap, the lookup runs on each call of the delegate, not when
            // GetRecordPairMap itself runs. Holding the delegate costs nothing until it is
            // invoked.
            return property => recordPairs[property];
        }

        /// <summary>
        /// Returns the entry under key 0, which LoadBoxedValues sets by passing
        /// StringTable.GetText179 through ValueBoxer.box. boxedValues is also handed to
        /// TypeTableLoader._generateTables during construction, so this returns whatever is stored
        /// under key 0 after that call.
        /// </summary>
        public BoxedValue GetHandler()
        {
            return boxedValues[0];
        }

        /// <summary>
        /// Fills keys 0 to 5 in order, each from its own StringTable accessor, GetText179 through
        /// GetText184, passed through ValueBoxer.box. The indexer assignment overwrites silently,
        /// so reusing a key here would drop the earlier value instead of failing the way
        /// Dictionary.Add would.
        /// </summary>
        private void LoadBoxedValues()
        {
            // Key 0 is the only one this class reads back, through GetHandler.
            boxedValues[0] = ValueBoxer.box(StringTable.GetText179());
            // Keys 1 to 5 use GetText180 to GetText184. These accessors are separate from the
            // GetText001 to GetText171 series that the type list uses for names.
            boxedValues[1] = ValueBoxer.box(StringTable.GetText180());
            boxedValues[2] = ValueBoxer.box(StringTable.GetText181());
            boxedValues[3] = ValueBoxer.box(StringTable.GetText182());
            boxedValues[4] = ValueBoxer.box(StringTable.GetText183());
            // Nothing in this class reads keys 1 to 5. They are reachable only through the
            // dictionary passed to TypeTableLoader._generateTables in the next step of
            // construction.
            boxedValues[5] = ValueBoxer.box(StringTable.GetText184());
        }

        /// <summary>
        /// Builds the whole list in memory and then makes one call to
        /// TypeTableLoader._generateTables, passing the list together with both boxedValues and
        /// metadataTypes. The list is a local and this class does not keep it after the call.
        /// </summary>
        private void LoadTypeTables()
        {
            // Holds one TypeEntry per code, 1 through 759, in ascending order with no gaps. Each
            // entry carries the code, a small integer that is 0, 1, 2, 3 or 4 in every entry, and
            // a name string from StringTable. Up to code 566 the name accessor is numbered like
            // the code, for example GetTypeName001 for code 1. From code 567 on, most names come
            // from GetText001 to GetText171 in order. Some later codes keep a matching GetTypeName
            // accessor, for example 573, 608, 694 and 734.
            var boSimpleDataTypes = new List<TypeEntry>
            {
                new TypeEntry((RecordCode)1, 0, StringTable.GetTypeName001()),
                new TypeEntry((RecordCode)2, 0, StringTable.GetTypeName002()),
                new TypeEntry((RecordCode)3, 0, StringTable.GetTypeName003()),
                new TypeEntry((RecordCode)4, 0, StringTable.GetTypeName004()),
                new TypeEntry((RecordCode)5, 0, StringTable.GetTypeName005()),
                new TypeEntry((RecordCode)6, 1, StringTable.GetTypeName006()),
                new TypeEntry((RecordCode)7, 1, StringTable.GetTypeName007()),
                new TypeEntry((RecordCode)8, 0, StringTable.GetTypeName008()),
                new TypeEntry((RecordCode)9, 1, StringTable.GetTypeName009()),
                new TypeEntry((RecordCode)10, 1, StringTable.GetTypeName010()),
                new TypeEntry((RecordCode)11, 1, StringTable.GetTypeName011()),
                new TypeEntry((RecordCode)12, 0, StringTable.GetTypeName012()),
                new TypeEntry((RecordCode)13, 1, StringTable.GetTypeName013()),
                new TypeEntry((RecordCode)14, 0, StringTable.GetTypeName014()),
                new TypeEntry((RecordCode)15, 1, StringTable.GetTypeName015()),
                new TypeEntry((RecordCode)16, 1, StringTable.GetTypeName016()),
                new TypeEntry((RecordCode)17, 0, StringTable.GetTypeName017()),
                new TypeEntry((RecordCode)18, 1, StringTable.GetTypeName018()),
                new TypeEntry((RecordCode)19, 1, StringTable.GetTypeName019()),
                new TypeEntry((RecordCode)20, 0, StringTable.GetTypeName020()),
                new TypeEntry((RecordCode)21, 0, StringTable.GetTypeName021()),
                new TypeEntry((RecordCode)22, 0, StringTable.GetTypeName022()),
                new TypeEntry((RecordCode)23, 0, StringTable.GetTypeName023()),
                new TypeEntry((RecordCode)24, 0, StringTable.GetTypeName024()),
                new TypeEntry((RecordCode)25, 1, StringTable.GetTypeName025()),
                new TypeEntry((RecordCode)26, 1, StringTable.GetTypeName026()),
                new TypeEntry((RecordCode)27, 1, StringTable.GetTypeName027()),
                new TypeEntry((RecordCode)28, 1, StringTable.GetTypeName028()),
                new TypeEntry((RecordCode)29, 1, StringTable.GetTypeName029()),
                new TypeEntry((RecordCode)30, 1, StringTable.GetTypeName030()),
                new TypeEntry((RecordCode)31, 1, StringTable.GetTypeName031()),
                new TypeEntry((RecordCode)32, 1, StringTable.GetTypeName032()),
                new TypeEntry((RecordCode)33, 1, StringTable.GetTypeName033()),
                new TypeEntry((RecordCode)34, 1, StringTable.GetTypeName034()),
                new TypeEntry((RecordCode)35, 1, StringTable.GetTypeName035()),
                new TypeEntry((RecordCode)36, 0, StringTable.GetTypeName036()),
                new TypeEntry((RecordCode)37, 0, StringTable.GetTypeName037()),
                new TypeEntry((RecordCode)38, 1, StringTable.GetTypeName038()),
                new TypeEntry((RecordCode)39, 1, StringTable.GetTypeName039()),
                new TypeEntry((RecordCode)40, 1, StringTable.GetTypeName040()),
                new TypeEntry((RecordCode)41, 0, StringTable.GetTypeName041()),
                new TypeEntry((RecordCode)42, 1, StringTable.GetTypeName042()),
                new TypeEntry((RecordCode)43, 2, StringTable.GetTypeName043()),
                new TypeEntry((RecordCode)44, 1, StringTable.GetTypeName044()),
                new TypeEntry((RecordCode)45, 1, StringTable.GetTypeName045()),
                new TypeEntry((RecordCode)46, 3, StringTable.GetTypeName046()),
                new TypeEntry((RecordCode)47, 1, StringTable.GetTypeName047()),
                new TypeEntry((RecordCode)48, 1, StringTable.GetTypeName048()),
                new TypeEntry((RecordCode)49, 0, StringTable.GetTypeName049()),
                new TypeEntry((RecordCode)50, 0, StringTable.GetTypeName050()),
                new TypeEntry((RecordCode)51, 0, StringTable.GetTypeName051()),
                new TypeEntry((RecordCode)52, 1, StringTable.GetTypeName052()),
                new TypeEntry((RecordCode)53, 1, StringTable.GetTypeName053()),
                new TypeEntry((RecordCode)54, 0, StringTable.GetTypeName054()),
                new TypeEntry((RecordCode)55, 0, StringTable.GetTypeName055()),
                new TypeEntry((RecordCode)56, 0, StringTable.GetTypeName056()),
                new TypeEntry((RecordCode)57, 2, StringTable.GetTypeName057()),
                new TypeEntry((RecordCode)58, 1, StringTable.GetTypeName058()),
                new TypeEntry((RecordCode)59, 1, StringTable.GetTypeName059()),
                new TypeEntry((RecordCode)60, 1, StringTable.GetTypeName060()),
                new TypeEntry((RecordCode)61, 3, StringTable.GetTypeName061()),
                new TypeEntry((RecordCode)62, 1, StringTable.GetTypeName062()),
                new TypeEntry((RecordCode)63, 1, StringTable.GetTypeName063()),
                new TypeEntry((RecordCode)64, 1, StringTable.GetTypeName064()),
                new TypeEntry((RecordCode)65, 1, StringTable.GetTypeName065()),
                new TypeEntry((RecordCode)66, 0, StringTable.GetTypeName066()),
                new TypeEntry((RecordCode)67, 2, StringTable.GetTypeName067()),
                new TypeEntry((RecordCode)68, 1, StringTable.GetTypeName068()),
                new TypeEntry((RecordCode)69, 1, StringTable.GetTypeName069()),
                new TypeEntry((RecordCode)70, 3, StringTable.GetTypeName070()),
                new TypeEntry((RecordCode)71, 1, StringTable.GetTypeName071()),
                new TypeEntry((RecordCode)72, 1, StringTable.GetTypeName072()),
                new TypeEntry((RecordCode)73, 1, StringTable.GetTypeName073()),
                new TypeEntry((RecordCode)74, 0, StringTable.GetTypeName074()),
                new TypeEntry((RecordCode)75, 1, StringTable.GetTypeName075()),
                new TypeEntry((RecordCode)76, 1, StringTable.GetTypeName076()),
                new TypeEntry((RecordCode)77, 1, StringTable.GetTypeName077()),
                new TypeEntry((RecordCode)78, 0, StringTable.GetTypeName078()),
                new TypeEntry((RecordCode)79, 0, StringTable.GetTypeName079()),
                new TypeEntry((RecordCode)80, 0, StringTable.GetTypeName080()),
                new TypeEntry((RecordCode)81, 1, StringTable.GetTypeName081()),
                new TypeEntry((RecordCode)82, 1, StringTable.GetTypeName082()),
                new TypeEntry((RecordCode)83, 1, StringTable.GetTypeName083()),
                new TypeEntry((RecordCode)84, 1, StringTable.GetTypeName084()),
                new TypeEntry((RecordCode)85, 1, StringTable.GetTypeName085()),
                new TypeEntry((RecordCode)86, 0, StringTable.GetTypeName086()),
                new TypeEntry((RecordCode)87, 1, StringTable.GetTypeName087()),
                new TypeEntry((RecordCode)88, 1, StringTable.GetTypeName088()),
                new TypeEntry((RecordCode)89, 1, StringTable.GetTypeName089()),
                new TypeEntry((RecordCode)90, 0, StringTable.GetTypeName090()),
                new TypeEntry((RecordCode)91, 1, StringTable.GetTypeName091()),
                new TypeEntry((RecordCode)92, 0, StringTable.GetTypeName092()),
                new TypeEntry((RecordCode)93, 0, StringTable.GetTypeName093()),
                new TypeEntry((RecordCode)94, 0, StringTable.GetTypeName094()),
                new TypeEntry((RecordCode)95, 0, StringTable.GetTypeName095()),
                new TypeEntry((RecordCode)96, 0, StringTable.GetTypeName096()),
                new TypeEntry((RecordCode)97, 1, StringTable.GetTypeName097()),
                new TypeEntry((RecordCode)98, 0, StringTable.GetTypeName098()),
                new TypeEntry((RecordCode)99, 1, StringTable.GetTypeName099()),
                new TypeEntry((RecordCode)100, 0, StringTable.GetTypeName100()),
                new TypeEntry((RecordCode)101, 1, StringTable.GetTypeName101()),
                new TypeEntry((RecordCode)102, 0, StringTable.GetTypeName102()),
                new TypeEntry((RecordCode)103, 4, StringTable.GetTypeName103()),
                new TypeEntry((RecordCode)104, 4, StringTable.GetTypeName104()),
                new TypeEntry((RecordCode)105, 0, StringTable.GetTypeName105()),
                new TypeEntry((RecordCode)106, 0, StringTable.GetTypeName106()),
                new TypeEntry((RecordCode)107, 0, StringTable.GetTypeName107()),
                new TypeEntry((RecordCode)108, 0, StringTable.GetTypeName108()),
                new TypeEntry((RecordCode)109, 0, StringTable.GetTypeName109()),
                new TypeEntry((RecordCode)110, 0, StringTable.GetTypeName110()),
                new TypeEntry((RecordCode)111, 0, StringTable.GetTypeName111()),
                new TypeEntry((RecordCode)112, 1, StringTable.GetTypeName112()),
                new TypeEntry((RecordCode)113, 2, StringTable.GetTypeName113()),
                new TypeEntry((RecordCode)114, 3, StringTable.GetTypeName114()),
                new TypeEntry((RecordCode)115, 1, StringTable.GetTypeName115()),
                new TypeEntry((RecordCode)116, 1, StringTable.GetTypeName116()),
                new TypeEntry((RecordCode)117, 1, StringTable.GetTypeName117()),
                new TypeEntry((RecordCode)118, 1, StringTable.GetTypeName118()),
                new TypeEntry((RecordCode)119, 0, StringTable.GetTypeName119()),
                new TypeEntry((RecordCode)120, 0, StringTable.GetTypeName120()),
                new TypeEntry((RecordCode)121, 0, StringTable.GetTypeName121()),
                new TypeEntry((RecordCode)122, 0, StringTable.GetTypeName122()),
                new TypeEntry((RecordCode)123, 2, StringTable.GetTypeName123()),
                new TypeEntry((RecordCode)124, 3, StringTable.GetTypeName124()),
                new TypeEntry((RecordCode)125, 4, StringTable.GetTypeName125()),
                new TypeEntry((RecordCode)126, 2, StringTable.GetTypeName126()),
                new TypeEntry((RecordCode)127, 1, StringTable.GetTypeName127()),
                new TypeEntry((RecordCode)128, 1, StringTable.GetTypeName128()),
                new TypeEntry((RecordCode)129, 1, StringTable.GetTypeName129()),
                new TypeEntry((RecordCode)130, 3, StringTable.GetTypeName130()),
                new TypeEntry((RecordCode)131, 1, StringTable.GetTypeName131()),
                new TypeEntry((RecordCode)132, 1, StringTable.GetTypeName132()),
                new TypeEntry((RecordCode)133, 0, StringTable.GetTypeName133()),
                new TypeEntry((RecordCode)134, 0, StringTable.GetTypeName134()),
                new TypeEntry((RecordCode)135, 4, StringTable.GetTypeName135()),
                new TypeEntry((RecordCode)136, 4, StringTable.GetTypeName136()),
                new TypeEntry((RecordCode)137, 0, StringTable.GetTypeName137()),
                new TypeEntry((RecordCode)138, 0, StringTable.GetTypeName138()),
                new TypeEntry((RecordCode)139, 1, StringTable.GetTypeName139()),
                new TypeEntry((RecordCode)140, 1, StringTable.GetTypeName140()),
                new TypeEntry((RecordCode)141, 1, StringTable.GetTypeName141()),
                new TypeEntry((RecordCode)142, 1, StringTable.GetTypeName142()),
                new TypeEntry((RecordCode)143, 1, StringTable.GetTypeName143()),
                new TypeEntry((RecordCode)144, 1, StringTable.GetTypeName144()),
                new TypeEntry((RecordCode)145, 1, StringTable.GetTypeName145()),
                new TypeEntry((RecordCode)146, 1, StringTable.GetTypeName146()),
                new TypeEntry((RecordCode)147, 1, StringTable.GetTypeName147()),
                new TypeEntry((RecordCode)148, 1, StringTable.GetTypeName148()),
                new TypeEntry((RecordCode)149, 1, StringTable.GetTypeName149()),
                new TypeEntry((RecordCode)150, 1, StringTable.GetTypeName150()),
                new TypeEntry((RecordCode)151, 1, StringTable.GetTypeName151()),
                new TypeEntry((RecordCode)152, 1, StringTable.GetTypeName152()),
                new TypeEntry((RecordCode)153, 1, StringTable.GetTypeName153()),
                new TypeEntry((RecordCode)154, 1, StringTable.GetTypeName154()),
                new TypeEntry((RecordCode)155, 1, StringTable.GetTypeName155()),
                new TypeEntry((RecordCode)156, 1, StringTable.GetTypeName156()),
                new TypeEntry((RecordCode)157, 1, StringTable.GetTypeName157()),
                new TypeEntry((RecordCode)158, 1, StringTable.GetTypeName158()),
                new TypeEntry((RecordCode)159, 1, StringTable.GetTypeName159()),
                new TypeEntry((RecordCode)160, 0, StringTable.GetTypeName160()),
                new TypeEntry((RecordCode)161, 1, StringTable.GetTypeName161()),
                new TypeEntry((RecordCode)162, 1, StringTable.GetTypeName162()),
                new TypeEntry((RecordCode)163, 0, StringTable.GetTypeName163()),
                new TypeEntry((RecordCode)164, 0, StringTable.GetTypeName164()),
                new TypeEntry((RecordCode)165, 0, StringTable.GetTypeName165()),
                new TypeEntry((RecordCode)166, 0, StringTable.GetTypeName166()),
                new TypeEntry((RecordCode)167, 0, StringTable.GetTypeName167()),
                new TypeEntry((RecordCode)168, 2, StringTable.GetTypeName168()),
                new TypeEntry((RecordCode)169, 1, StringTable.GetTypeName169()),
                new TypeEntry((RecordCode)170, 1, StringTable.GetTypeName170()),
                new TypeEntry((RecordCode)171, 1, StringTable.GetTypeName171()),
                new TypeEntry((RecordCode)172, 1, StringTable.GetTypeName172()),
                new TypeEntry((RecordCode)173, 1, StringTable.GetTypeName173()),
                new TypeEntry((RecordCode)174, 1, StringTable.GetTypeName174()),
                new TypeEntry((RecordCode)175, 3, StringTable.GetTypeName175()),
                new TypeEntry((RecordCode)176, 1, StringTable.GetTypeName176()),
                new TypeEntry((RecordCode)177, 1, StringTable.GetTypeName177()),
                new TypeEntry((RecordCode)178, 1, StringTable.GetTypeName178()),
                new TypeEntry((RecordCode)179, 1, StringTable.GetTypeName179()),
                new TypeEntry((RecordCode)180, 1, StringTable.GetTypeName180()),
                new TypeEntry((RecordCode)181, 1, StringTable.GetTypeName181()),
                new TypeEntry((RecordCode)182, 1, StringTable.GetTypeName182()),
                new TypeEntry((RecordCode)183, 1, StringTable.GetTypeName183()),
                new TypeEntry((RecordCode)184, 1, StringTable.GetTypeName184()),
                new TypeEntry((RecordCode)185, 1, StringTable.GetTypeName185()),
                new TypeEntry((RecordCode)186, 1, StringTable.GetTypeName186()),
                new TypeEntry((RecordCode)187, 1, StringTable.GetTypeName187()),
                new TypeEntry((RecordCode)188, 1, StringTable.GetTypeName188()),
                new TypeEntry((RecordCode)189, 0, StringTable.GetTypeName189()),
                new TypeEntry((RecordCode)190, 0, StringTable.GetTypeName190()),
                new TypeEntry((RecordCode)191, 0, StringTable.GetTypeName191()),
                new TypeEntry((RecordCode)192, 1, StringTable.GetTypeName192()),
                new TypeEntry((RecordCode)193, 1, StringTable.GetTypeName193()),
                new TypeEntry((RecordCode)194, 1, StringTable.GetTypeName194()),
                new TypeEntry((RecordCode)195, 3, StringTable.GetTypeName195()),
                new TypeEntry((RecordCode)196, 1, StringTable.GetTypeName196()),
                new TypeEntry((RecordCode)197, 0, StringTable.GetTypeName197()),
                new TypeEntry((RecordCode)198, 0, StringTable.GetTypeName198()),
                new TypeEntry((RecordCode)199, 0, StringTable.GetTypeName199()),
                new TypeEntry((RecordCode)200, 4, StringTable.GetTypeName200()),
                new TypeEntry((RecordCode)201, 4, StringTable.GetTypeName201()),
                new TypeEntry((RecordCode)202, 0, StringTable.GetTypeName202()),
                new TypeEntry((RecordCode)203, 0, StringTable.GetTypeName203()),
                new TypeEntry((RecordCode)204, 0, StringTable.GetTypeName204()),
                new TypeEntry((RecordCode)205, 0, StringTable.GetTypeName205()),
                new TypeEntry((RecordCode)206, 0, StringTable.GetTypeName206()),
                new TypeEntry((RecordCode)207, 0, StringTable.GetTypeName207()),
                new TypeEntry((RecordCode)208, 0, StringTable.GetTypeName208()),
                new TypeEntry((RecordCode)209, 0, StringTable.GetTypeName209()),
                new TypeEntry((RecordCode)210, 0, StringTable.GetTypeName210()),
                new TypeEntry((RecordCode)211, 0, StringTable.GetTypeName211()),
                new TypeEntry((RecordCode)212, 0, StringTable.GetTypeName212()),
                new TypeEntry((RecordCode)213, 1, StringTable.GetTypeName213()),
                new TypeEntry((RecordCode)214, 1, StringTable.GetTypeName214()),
                new TypeEntry((RecordCode)215, 1, StringTable.GetTypeName215()),
                new TypeEntry((RecordCode)216, 0, StringTable.GetTypeName216()),
                new TypeEntry((RecordCode)217, 1, StringTable.GetTypeName217()),
                new TypeEntry((RecordCode)218, 1, StringTable.GetTypeName218()),
                new TypeEntry((RecordCode)219, 1, StringTable.GetTypeName219()),
                new TypeEntry((RecordCode)220, 1, StringTable.GetTypeName220()),
                new TypeEntry((RecordCode)221, 1, StringTable.GetTypeName221()),
                new TypeEntry((RecordCode)222, 1, StringTable.GetTypeName222()),
                new TypeEntry((RecordCode)223, 1, StringTable.GetTypeName223()),
                new TypeEntry((RecordCode)224, 0, StringTable.GetTypeName224()),
                new TypeEntry((RecordCode)225, 0, StringTable.GetTypeName225()),
                new TypeEntry((RecordCode)226, 0, StringTable.GetTypeName226()),
                new TypeEntry((RecordCode)227, 0, StringTable.GetTypeName227()),
                new TypeEntry((RecordCode)228, 0, StringTable.GetTypeName228()),
                new TypeEntry((RecordCode)229, 0, StringTable.GetTypeName229()),
                new TypeEntry((RecordCode)230, 0, StringTable.GetTypeName230()),
                new TypeEntry((RecordCode)231, 0, StringTable.GetTypeName231()),
                new TypeEntry((RecordCode)232, 0, StringTable.GetTypeName232()),
                new TypeEntry((RecordCode)233, 4, StringTable.GetTypeName233()),
                new TypeEntry((RecordCode)234, 1, StringTable.GetTypeName234()),
                new TypeEntry((RecordCode)235, 1, StringTable.GetTypeName235()),
                new TypeEntry((RecordCode)236, 1, StringTable.GetTypeName236()),
                new TypeEntry((RecordCode)237, 1, StringTable.GetTypeName237()),
                new TypeEntry((RecordCode)238, 1, StringTable.GetTypeName238()),
                new TypeEntry((RecordCode)239, 1, StringTable.GetTypeName239()),
                new TypeEntry((RecordCode)240, 1, StringTable.GetTypeName240()),
                new TypeEntry((RecordCode)241, 1, StringTable.GetTypeName241()),
                new TypeEntry((RecordCode)242, 1, StringTable.GetTypeName242()),
                new TypeEntry((RecordCode)243, 1, StringTable.GetTypeName243()),
                new TypeEntry((RecordCode)244, 1, StringTable.GetTypeName244()),
                new TypeEntry((RecordCode)245, 1, StringTable.GetTypeName245()),
                new TypeEntry((RecordCode)246, 1, StringTable.GetTypeName246()),
                new TypeEntry((RecordCode)247, 1, StringTable.GetTypeName247()),
                new TypeEntry((RecordCode)248, 1, StringTable.GetTypeName248()),
                new TypeEntry((RecordCode)249, 1, StringTable.GetTypeName249()),
                new TypeEntry((RecordCode)250, 0, StringTable.GetTypeName250()),
                new TypeEntry((RecordCode)251, 1, StringTable.GetTypeName251()),
                new TypeEntry((RecordCode)252, 1, StringTable.GetTypeName252()),
                new TypeEntry((RecordCode)253, 1, StringTable.GetTypeName253()),
                new TypeEntry((RecordCode)254, 0, StringTable.GetTypeName254()),
                new TypeEntry((RecordCode)255, 0, StringTable.GetTypeName255()),
                new TypeEntry((RecordCode)256, 0, StringTable.GetTypeName256()),
                new TypeEntry((RecordCode)257, 0, StringTable.GetTypeName257()),
                new TypeEntry((RecordCode)258, 0, StringTable.GetTypeName258()),
                new TypeEntry((RecordCode)259, 0, StringTable.GetTypeName259()),
                new TypeEntry((RecordCode)260, 0, StringTable.GetTypeName260()),
                new TypeEntry((RecordCode)261, 0, StringTable.GetTypeName261()),
                new TypeEntry((RecordCode)262, 0, StringTable.GetTypeName262()),
                new TypeEntry((RecordCode)263, 0, StringTable.GetTypeName263()),
                new TypeEntry((RecordCode)264, 0, StringTable.GetTypeName264()),
                new TypeEntry((RecordCode)265, 0, StringTable.GetTypeName265()),
                new TypeEntry((RecordCode)266, 2, StringTable.GetTypeName266()),
                new TypeEntry((RecordCode)267, 3, StringTable.GetTypeName267()),
                new TypeEntry((RecordCode)268, 1, StringTable.GetTypeName268()),
                new TypeEntry((RecordCode)269, 0, StringTable.GetTypeName269()),
                new TypeEntry((RecordCode)270, 0, StringTable.GetTypeName270()),
                new TypeEntry((RecordCode)271, 0, StringTable.GetTypeName271()),
                new TypeEntry((RecordCode)272, 1, StringTable.GetTypeName272()),
                new TypeEntry((RecordCode)273, 0, StringTable.GetTypeName273()),
                new TypeEntry((RecordCode)274, 1, StringTable.GetTypeName274()),
                new TypeEntry((RecordCode)275, 1, StringTable.GetTypeName275()),
                new TypeEntry((RecordCode)276, 1, StringTable.GetTypeName276()),
                new TypeEntry((RecordCode)277, 4, StringTable.GetTypeName277()),
                new TypeEntry((RecordCode)278, 4, StringTable.GetTypeName278()),
                new TypeEntry((RecordCode)279, 0, StringTable.GetTypeName279()),
                new TypeEntry((RecordCode)280, 1, StringTable.GetTypeName280()),
                new TypeEntry((RecordCode)281, 0, StringTable.GetTypeName281()),
                new TypeEntry((RecordCode)282, 1, StringTable.GetTypeName282()),
                new TypeEntry((RecordCode)283, 1, StringTable.GetTypeName283()),
                new TypeEntry((RecordCode)284, 1, StringTable.GetTypeName284()),
                new TypeEntry((RecordCode)285, 1, StringTable.GetTypeName285()),
                new TypeEntry((RecordCode)286, 1, StringTable.GetTypeName286()),
                new TypeEntry((RecordCode)287, 1, StringTable.GetTypeName287()),
                new TypeEntry((RecordCode)288, 0, StringTable.GetTypeName288()),
                new TypeEntry((RecordCode)289, 0, StringTable.GetTypeName289()),
                new TypeEntry((RecordCode)290, 0, StringTable.GetTypeName290()),
                new TypeEntry((RecordCode)291, 0, StringTable.GetTypeName291()),
                new TypeEntry((RecordCode)292, 0, StringTable.GetTypeName292()),
                new TypeEntry((RecordCode)293, 1, StringTable.GetTypeName293()),
                new TypeEntry((RecordCode)294, 1, StringTable.GetTypeName294()),
                new TypeEntry((RecordCode)295, 1, StringTable.GetTypeName295()),
                new TypeEntry((RecordCode)296, 1, StringTable.GetTypeName296()),
                new TypeEntry((RecordCode)297, 1, StringTable.GetTypeName297()),
                new TypeEntry((RecordCode)298, 1, StringTable.GetTypeName298()),
                new TypeEntry((RecordCode)299, 1, StringTable.GetTypeName299()),
                new TypeEntry((RecordCode)300, 1, StringTable.GetTypeName300()),
                new TypeEntry((RecordCode)301, 1, StringTable.GetTypeName301()),
                new TypeEntry((RecordCode)302, 2, StringTable.GetTypeName302()),
                new TypeEntry((RecordCode)303, 1, StringTable.GetTypeName303()),
                new TypeEntry((RecordCode)304, 1, StringTable.GetTypeName304()),
                new TypeEntry((RecordCode)305, 1, StringTable.GetTypeName305()),
                new TypeEntry((RecordCode)306, 3, StringTable.GetTypeName306()),
                new TypeEntry((RecordCode)307, 1, StringTable.GetTypeName307()),
                new TypeEntry((RecordCode)308, 1, StringTable.GetTypeName308()),
                new TypeEntry((RecordCode)309, 2, StringTable.GetTypeName309()),
                new TypeEntry((RecordCode)310, 1, StringTable.GetTypeName310()),
                new TypeEntry((RecordCode)311, 1, StringTable.GetTypeName311()),
                new TypeEntry((RecordCode)312, 1, StringTable.GetTypeName312()),
                new TypeEntry((RecordCode)313, 1, StringTable.GetTypeName313()),
                new TypeEntry((RecordCode)314, 1, StringTable.GetTypeName314()),
                new TypeEntry((RecordCode)315, 3, StringTable.GetTypeName315()),
                new TypeEntry((RecordCode)316, 1, StringTable.GetTypeName316()),
                new TypeEntry((RecordCode)317, 1, StringTable.GetTypeName317()),
                new TypeEntry((RecordCode)318, 4, StringTable.GetTypeName318()),
                new TypeEntry((RecordCode)319, 4, StringTable.GetTypeName319()),
                new TypeEntry((RecordCode)320, 2, StringTable.GetTypeName320()),
                new TypeEntry((RecordCode)321, 1, StringTable.GetTypeName321()),
                new TypeEntry((RecordCode)322, 1, StringTable.GetTypeName322()),
                new TypeEntry((RecordCode)323, 1, StringTable.GetTypeName323()),
                new TypeEntry((RecordCode)324, 3, StringTable.GetTypeName324()),
                new TypeEntry((RecordCode)325, 1, StringTable.GetTypeName325()),
                new TypeEntry((RecordCode)326, 1, StringTable.GetTypeName326()),
                new TypeEntry((RecordCode)327, 0, StringTable.GetTypeName327()),
                new TypeEntry((RecordCode)328, 0, StringTable.GetTypeName328()),
                new TypeEntry((RecordCode)329, 0, StringTable.GetTypeName329()),
                new TypeEntry((RecordCode)330, 0, StringTable.GetTypeName330()),
                new TypeEntry((RecordCode)331, 0, StringTable.GetTypeName331()),
                new TypeEntry((RecordCode)332, 0, StringTable.GetTypeName332()),
                new TypeEntry((RecordCode)333, 0, StringTable.GetTypeName333()),
                new TypeEntry((RecordCode)334, 0, StringTable.GetTypeName334()),
                new TypeEntry((RecordCode)335, 1, StringTable.GetTypeName335()),
                new TypeEntry((RecordCode)336, 1, StringTable.GetTypeName336()),
                new TypeEntry((RecordCode)337, 1, StringTable.GetTypeName337()),
                new TypeEntry((RecordCode)338, 4, StringTable.GetTypeName338()),
                new TypeEntry((RecordCode)339, 1, StringTable.GetTypeName339()),
                new TypeEntry((RecordCode)340, 1, StringTable.GetTypeName340()),
                new TypeEntry((RecordCode)341, 1, StringTable.GetTypeName341()),
                new TypeEntry((RecordCode)342, 1, StringTable.GetTypeName342()),
                new TypeEntry((RecordCode)343, 1, StringTable.GetTypeName343()),
                new TypeEntry((RecordCode)344, 1, StringTable.GetTypeName344()),
                new TypeEntry((RecordCode)345, 1, StringTable.GetTypeName345()),
                new TypeEntry((RecordCode)346, 0, StringTable.GetTypeName346()),
                new TypeEntry((RecordCode)347, 1, StringTable.GetTypeName347()),
                new TypeEntry((RecordCode)348, 0, StringTable.GetTypeName348()),
                new TypeEntry((RecordCode)349, 1, StringTable.GetTypeName349()),
                new TypeEntry((RecordCode)350, 0, StringTable.GetTypeName350()),
                new TypeEntry((RecordCode)351, 0, StringTable.GetTypeName351()),
                new TypeEntry((RecordCode)352, 1, StringTable.GetTypeName352()),
                new TypeEntry((RecordCode)353, 1, StringTable.GetTypeName353()),
                new TypeEntry((RecordCode)354, 1, StringTable.GetTypeName354()),
                new TypeEntry((RecordCode)355, 1, StringTable.GetTypeName355()),
                new TypeEntry((RecordCode)356, 1, StringTable.GetTypeName356()),
                new TypeEntry((RecordCode)357, 1, StringTable.GetTypeName357()),
                new TypeEntry((RecordCode)358, 1, StringTable.GetTypeName358()),
                new TypeEntry((RecordCode)359, 1, StringTable.GetTypeName359()),
                new TypeEntry((RecordCode)360, 1, StringTable.GetTypeName360()),
                new TypeEntry((RecordCode)361, 1, StringTable.GetTypeName361()),
                new TypeEntry((RecordCode)362, 1, StringTable.GetTypeName362()),
                new TypeEntry((RecordCode)363, 1, StringTable.GetTypeName363()),
                new TypeEntry((RecordCode)364, 1, StringTable.GetTypeName364()),
                new TypeEntry((RecordCode)365, 1, StringTable.GetTypeName365()),
                new TypeEntry((RecordCode)366, 1, StringTable.GetTypeName366()),
                new TypeEntry((RecordCode)367, 1, StringTable.GetTypeName367()),
                new TypeEntry((RecordCode)368, 1, StringTable.GetTypeName368()),
                new TypeEntry((RecordCode)369, 0, StringTable.GetTypeName369()),
                new TypeEntry((RecordCode)370, 1, StringTable.GetTypeName370()),
                new TypeEntry((RecordCode)371, 1, StringTable.GetTypeName371()),
                new TypeEntry((RecordCode)372, 0, StringTable.GetTypeName372()),
                new TypeEntry((RecordCode)373, 0, StringTable.GetTypeName373()),
                new TypeEntry((RecordCode)374, 0, StringTable.GetTypeName374()),
                new TypeEntry((RecordCode)375, 0, StringTable.GetTypeName375()),
                new TypeEntry((RecordCode)376, 0, StringTable.GetTypeName376()),
                new TypeEntry((RecordCode)377, 0, StringTable.GetTypeName377()),
                new TypeEntry((RecordCode)378, 0, StringTable.GetTypeName378()),
                new TypeEntry((RecordCode)379, 0, StringTable.GetTypeName379()),
                new TypeEntry((RecordCode)380, 0, StringTable.GetTypeName380()),
                new TypeEntry((RecordCode)381, 4, StringTable.GetTypeName381()),
                new TypeEntry((RecordCode)382, 1, StringTable.GetTypeName382()),
                new TypeEntry((RecordCode)383, 1, StringTable.GetTypeName383()),
                new TypeEntry((RecordCode)384, 1, StringTable.GetTypeName384()),
                new TypeEntry((RecordCode)385, 4, StringTable.GetTypeName385()),
                new TypeEntry((RecordCode)386, 1, StringTable.GetTypeName386()),
                new TypeEntry((RecordCode)387, 1, StringTable.GetTypeName387()),
                new TypeEntry((RecordCode)388, 1, StringTable.GetTypeName388()),
                new TypeEntry((RecordCode)389, 1, StringTable.GetTypeName389()),
                new TypeEntry((RecordCode)390, 1, StringTable.GetTypeName390()),
                new TypeEntry((RecordCode)391, 1, StringTable.GetTypeName391()),
                new TypeEntry((RecordCode)392, 4, StringTable.GetTypeName392()),
                new TypeEntry((RecordCode)393, 1, StringTable.GetTypeName393()),
                new TypeEntry((RecordCode)394, 1, StringTable.GetTypeName394()),
                new TypeEntry((RecordCode)395, 1, StringTable.GetTypeName395()),
                new TypeEntry((RecordCode)396, 1, StringTable.GetTypeName396()),
                new TypeEntry((RecordCode)397, 1, StringTable.GetTypeName397()),
                new TypeEntry((RecordCode)398, 0, StringTable.GetTypeName398()),
                new TypeEntry((RecordCode)399, 1, StringTable.GetTypeName399()),
                new TypeEntry((RecordCode)400, 1, StringTable.GetTypeName400()),
                new TypeEntry((RecordCode)401, 0, StringTable.GetTypeName401()),
                new TypeEntry((RecordCode)402, 0, StringTable.GetTypeName402()),
                new TypeEntry((RecordCode)403, 0, StringTable.GetTypeName403()),
                new TypeEntry((RecordCode)404, 0, StringTable.GetTypeName404()),
                new TypeEntry((RecordCode)405, 1, StringTable.GetTypeName405()),
                new TypeEntry((RecordCode)406, 1, StringTable.GetTypeName406()),
                new TypeEntry((RecordCode)407, 1, StringTable.GetTypeName407()),
                new TypeEntry((RecordCode)408, 1, StringTable.GetTypeName408()),
                new TypeEntry((RecordCode)409, 1, StringTable.GetTypeName409()),
                new TypeEntry((RecordCode)410, 4, StringTable.GetTypeName410()),
                new TypeEntry((RecordCode)411, 1, StringTable.GetTypeName411()),
                new TypeEntry((RecordCode)412, 1, StringTable.GetTypeName412()),
                new TypeEntry((RecordCode)413, 1, StringTable.GetTypeName413()),
                new TypeEntry((RecordCode)414, 1, StringTable.GetTypeName414()),
                new TypeEntry((RecordCode)415, 1, StringTable.GetTypeName415()),
                new TypeEntry((RecordCode)416, 0, StringTable.GetTypeName416()),
                new TypeEntry((RecordCode)417, 0, StringTable.GetTypeName417()),
                new TypeEntry((RecordCode)418, 0, StringTable.GetTypeName418()),
                new TypeEntry((RecordCode)419, 0, StringTable.GetTypeName419()),
                new TypeEntry((RecordCode)420, 0, StringTable.GetTypeName420()),
                new TypeEntry((RecordCode)421, 0, StringTable.GetTypeName421()),
                new TypeEntry((RecordCode)422, 0, StringTable.GetTypeName422()),
                new TypeEntry((RecordCode)423, 0, StringTable.GetTypeName423()),
                new TypeEntry((RecordCode)424, 3, StringTable.GetTypeName424()),
                new TypeEntry((RecordCode)425, 1, StringTable.GetTypeName425()),
                new TypeEntry((RecordCode)426, 2, StringTable.GetTypeName426()),
                new TypeEntry((RecordCode)427, 1, StringTable.GetTypeName427()),
                new TypeEntry((RecordCode)428, 1, StringTable.GetTypeName428()),
                new TypeEntry((RecordCode)429, 0, StringTable.GetTypeName429()),
                new TypeEntry((RecordCode)430, 1, StringTable.GetTypeName430()),
                new TypeEntry((RecordCode)431, 1, StringTable.GetTypeName431()),
                new TypeEntry((RecordCode)432, 1, StringTable.GetTypeName432()),
                new TypeEntry((RecordCode)433, 1, StringTable.GetTypeName433()),
                new TypeEntry((RecordCode)434, 0, StringTable.GetTypeName434()),
                new TypeEntry((RecordCode)435, 0, StringTable.GetTypeName435()),
                new TypeEntry((RecordCode)436, 0, StringTable.GetTypeName436()),
                new TypeEntry((RecordCode)437, 0, StringTable.GetTypeName437()),
                new TypeEntry((RecordCode)438, 0, StringTable.GetTypeName438()),
                new TypeEntry((RecordCode)439, 1, StringTable.GetTypeName439()),
                new TypeEntry((RecordCode)440, 0, StringTable.GetTypeName440()),
                new TypeEntry((RecordCode)441, 0, StringTable.GetTypeName441()),
                new TypeEntry((RecordCode)442, 0, StringTable.GetTypeName442()),
                new TypeEntry((RecordCode)443, 1, StringTable.GetTypeName443()),
                new TypeEntry((RecordCode)444, 1, StringTable.GetTypeName444()),
                new TypeEntry((RecordCode)445, 1, StringTable.GetTypeName445()),
                new TypeEntry((RecordCode)446, 1, StringTable.GetTypeName446()),
                new TypeEntry((RecordCode)447, 1, StringTable.GetTypeName447()),
                new TypeEntry((RecordCode)448, 1, StringTable.GetTypeName448()),
                new TypeEntry((RecordCode)449, 0, StringTable.GetTypeName449()),
                new TypeEntry((RecordCode)450, 1, StringTable.GetTypeName450()),
                new TypeEntry((RecordCode)451, 1, StringTable.GetTypeName451()),
                new TypeEntry((RecordCode)452, 1, StringTable.GetTypeName452()),
                new TypeEntry((RecordCode)453, 1, StringTable.GetTypeName453()),
                new TypeEntry((RecordCode)454, 1, StringTable.GetTypeName454()),
                new TypeEntry((RecordCode)455, 1, StringTable.GetTypeName455()),
                new TypeEntry((RecordCode)456, 4, StringTable.GetTypeName456()),
                new TypeEntry((RecordCode)457, 1, StringTable.GetTypeName457()),
                new TypeEntry((RecordCode)458, 1, StringTable.GetTypeName458()),
                new TypeEntry((RecordCode)459, 1, StringTable.GetTypeName459()),
                new TypeEntry((RecordCode)460, 1, StringTable.GetTypeName460()),
                new TypeEntry((RecordCode)461, 1, StringTable.GetTypeName461()),
                new TypeEntry((RecordCode)462, 1, StringTable.GetTypeName462()),
                new TypeEntry((RecordCode)463, 1, StringTable.GetTypeName463()),
                new TypeEntry((RecordCode)464, 1, StringTable.GetTypeName464()),
                new TypeEntry((RecordCode)465, 1, StringTable.GetTypeName465()),
                new TypeEntry((RecordCode)466, 1, StringTable.GetTypeName466()),
                new TypeEntry((RecordCode)467, 1, StringTable.GetTypeName467()),
                new TypeEntry((RecordCode)468, 1, StringTable.GetTypeName468()),
                new TypeEntry((RecordCode)469, 1, StringTable.GetTypeName469()),
                new TypeEntry((RecordCode)470, 1, StringTable.GetTypeName470()),
                new TypeEntry((RecordCode)471, 1, StringTable.GetTypeName471()),
                new TypeEntry((RecordCode)472, 1, StringTable.GetTypeName472()),
                new TypeEntry((RecordCode)473, 1, StringTable.GetTypeName473()),
                new TypeEntry((RecordCode)474, 4, StringTable.GetTypeName474()),
                new TypeEntry((RecordCode)475, 1, StringTable.GetTypeName475()),
                new TypeEntry((RecordCode)476, 1, StringTable.GetTypeName476()),
                new TypeEntry((RecordCode)477, 1, StringTable.GetTypeName477()),
                new TypeEntry((RecordCode)478, 1, StringTable.GetTypeName478()),
                new TypeEntry((RecordCode)479, 1, StringTable.GetTypeName479()),
                new TypeEntry((RecordCode)480, 1, StringTable.GetTypeName480()),
                new TypeEntry((RecordCode)481, 1, StringTable.GetTypeName481()),
                new TypeEntry((RecordCode)482, 1, StringTable.GetTypeName482()),
                new TypeEntry((RecordCode)483, 0, StringTable.GetTypeName483()),
                new TypeEntry((RecordCode)484, 0, StringTable.GetTypeName484()),
                new TypeEntry((RecordCode)485, 0, StringTable.GetTypeName485()),
                new TypeEntry((RecordCode)486, 1, StringTable.GetTypeName486()),
                new TypeEntry((RecordCode)487, 0, StringTable.GetTypeName487()),
                new TypeEntry((RecordCode)488, 0, StringTable.GetTypeName488()),
                new TypeEntry((RecordCode)489, 0, StringTable.GetTypeName489()),
                new TypeEntry((RecordCode)490, 1, StringTable.GetTypeName490()),
                new TypeEntry((RecordCode)491, 0, StringTable.GetTypeName491()),
                new TypeEntry((RecordCode)492, 0, StringTable.GetTypeName492()),
                new TypeEntry((RecordCode)493, 1, StringTable.GetTypeName493()),
                new TypeEntry((RecordCode)494, 1, StringTable.GetTypeName494()),
                new TypeEntry((RecordCode)495, 1, StringTable.GetTypeName495()),
                new TypeEntry((RecordCode)496, 1, StringTable.GetTypeName496()),
                new TypeEntry((RecordCode)497, 1, StringTable.GetTypeName497()),
                new TypeEntry((RecordCode)498, 1, StringTable.GetTypeName498()),
                new TypeEntry((RecordCode)499, 1, StringTable.GetTypeName499()),
                new TypeEntry((RecordCode)500, 1, StringTable.GetTypeName500()),
                new TypeEntry((RecordCode)501, 1, StringTable.GetTypeName501()),
                new TypeEntry((RecordCode)502, 1, StringTable.GetTypeName502()),
                new TypeEntry((RecordCode)503, 0, StringTable.GetTypeName503()),
                new TypeEntry((RecordCode)504, 0, StringTable.GetTypeName504()),
                new TypeEntry((RecordCode)505, 4, StringTable.GetTypeName505()),
                new TypeEntry((RecordCode)506, 1, StringTable.GetTypeName506()),
                new TypeEntry((RecordCode)507, 1, StringTable.GetTypeName507()),
                new TypeEntry((RecordCode)508, 1, StringTable.GetTypeName508()),
                new TypeEntry((RecordCode)509, 1, StringTable.GetTypeName509()),
                new TypeEntry((RecordCode)510, 1, StringTable.GetTypeName510()),
                new TypeEntry((RecordCode)511, 4, StringTable.GetTypeName511()),
                new TypeEntry((RecordCode)512, 1, StringTable.GetTypeName512()),
                new TypeEntry((RecordCode)513, 1, StringTable.GetTypeName513()),
                new TypeEntry((RecordCode)514, 0, StringTable.GetTypeName514()),
                new TypeEntry((RecordCode)515, 1, StringTable.GetTypeName515()),
                new TypeEntry((RecordCode)516, 0, StringTable.GetTypeName516()),
                new TypeEntry((RecordCode)517, 0, StringTable.GetTypeName517()),
                new TypeEntry((RecordCode)518, 1, StringTable.GetTypeName518()),
                new TypeEntry((RecordCode)519, 1, StringTable.GetTypeName519()),
                new TypeEntry((RecordCode)520, 1, StringTable.GetTypeName520()),
                new TypeEntry((RecordCode)521, 1, StringTable.GetTypeName521()),
                new TypeEntry((RecordCode)522, 0, StringTable.GetTypeName522()),
                new TypeEntry((RecordCode)523, 0, StringTable.GetTypeName523()),
                new TypeEntry((RecordCode)524, 0, StringTable.GetTypeName524()),
                new TypeEntry((RecordCode)525, 0, StringTable.GetTypeName525()),
                new TypeEntry((RecordCode)526, 0, StringTable.GetTypeName526()),
                new TypeEntry((RecordCode)527, 0, StringTable.GetTypeName527()),
                new TypeEntry((RecordCode)528, 1, StringTable.GetTypeName528()),
                new TypeEntry((RecordCode)529, 1, StringTable.GetTypeName529()),
                new TypeEntry((RecordCode)530, 1, StringTable.GetTypeName530()),
                new TypeEntry((RecordCode)531, 1, StringTable.GetTypeName531()),
                new TypeEntry((RecordCode)532, 1, StringTable.GetTypeName532()),
                new TypeEntry((RecordCode)533, 1, StringTable.GetTypeName533()),
                new TypeEntry((RecordCode)534, 1, StringTable.GetTypeName534()),
                new TypeEntry((RecordCode)535, 1, StringTable.GetTypeName535()),
                new TypeEntry((RecordCode)536, 1, StringTable.GetTypeName536()),
                new TypeEntry((RecordCode)537, 1, StringTable.GetTypeName537()),
                new TypeEntry((RecordCode)538, 0, StringTable.GetTypeName538()),
                new TypeEntry((RecordCode)539, 1, StringTable.GetTypeName539()),
                new TypeEntry((RecordCode)540, 1, StringTable.GetTypeName540()),
                new TypeEntry((RecordCode)541, 0, StringTable.GetTypeName541()),
                new TypeEntry((RecordCode)542, 0, StringTable.GetTypeName542()),
                new TypeEntry((RecordCode)543, 4, StringTable.GetTypeName543()),
                new TypeEntry((RecordCode)544, 2, StringTable.GetTypeName544()),
                new TypeEntry((RecordCode)545, 3, StringTable.GetTypeName545()),
                new TypeEntry((RecordCode)546, 1, StringTable.GetTypeName546()),
                new TypeEntry((RecordCode)547, 1, StringTable.GetTypeName547()),
                new TypeEntry((RecordCode)548, 0, StringTable.GetTypeName548()),
                new TypeEntry((RecordCode)549, 0, StringTable.GetTypeName549()),
                new TypeEntry((RecordCode)550, 0, StringTable.GetTypeName550()),
                new TypeEntry((RecordCode)551, 0, StringTable.GetTypeName551()),
                new TypeEntry((RecordCode)552, 0, StringTable.GetTypeName552()),
                new TypeEntry((RecordCode)553, 0, StringTable.GetTypeName553()),
                new TypeEntry((RecordCode)554, 0, StringTable.GetTypeName554()),
                new TypeEntry((RecordCode)555, 0, StringTable.GetTypeName555()),
                new TypeEntry((RecordCode)556, 0, StringTable.GetTypeName556()),
                new TypeEntry((RecordCode)557, 0, StringTable.GetTypeName557()),
                new TypeEntry((RecordCode)558, 0, StringTable.GetTypeName558()),
                new TypeEntry((RecordCode)559, 2, StringTable.GetTypeName559()),
                new TypeEntry((RecordCode)560, 1, StringTable.GetTypeName560()),
                new TypeEntry((RecordCode)561, 1, StringTable.GetTypeName561()),
                new TypeEntry((RecordCode)562, 1, StringTable.GetTypeName562()),
                new TypeEntry((RecordCode)563, 3, StringTable.GetTypeName563()),
                new TypeEntry((RecordCode)564, 1, StringTable.GetTypeName564()),
                new TypeEntry((RecordCode)565, 1, StringTable.GetTypeName565()),
                new TypeEntry((RecordCode)566, 4, StringTable.GetTypeName566()),
                new TypeEntry((RecordCode)567, 1, StringTable.GetText001()),
                new TypeEntry((RecordCode)568, 1, StringTable.GetText002()),
                new TypeEntry((RecordCode)569, 1, StringTable.GetText003()),
                new TypeEntry((RecordCode)570, 1, StringTable.GetText004()),
                new TypeEntry((RecordCode)571, 1, StringTable.GetText005()),
                new TypeEntry((RecordCode)572, 4, StringTable.GetText006()),
                new TypeEntry((RecordCode)573, 1, StringTable.GetTypeName573()),
                new TypeEntry((RecordCode)574, 1, StringTable.GetText007()),
                new TypeEntry((RecordCode)575, 1, StringTable.GetText008()),
                new TypeEntry((RecordCode)576, 0, StringTable.GetText009()),
                new TypeEntry((RecordCode)577, 0, StringTable.GetText010()),
                new TypeEntry((RecordCode)578, 1, StringTable.GetText011()),
                new TypeEntry((RecordCode)579, 0, StringTable.GetText012()),
                new TypeEntry((RecordCode)580, 0, StringTable.GetText013()),
                new TypeEntry((RecordCode)581, 1, StringTable.GetText014()),
                new TypeEntry((RecordCode)582, 0, StringTable.GetText015()),
                new TypeEntry((RecordCode)583, 1, StringTable.GetText016()),
                new TypeEntry((RecordCode)584, 1, StringTable.GetText017()),
                new TypeEntry((RecordCode)585, 1, StringTable.GetText018()),
                new TypeEntry((RecordCode)586, 1, StringTable.GetText019()),
                new TypeEntry((RecordCode)587, 1, StringTable.GetText020()),
                new TypeEntry((RecordCode)588, 1, StringTable.GetText021()),
                new TypeEntry((RecordCode)589, 1, StringTable.GetText022()),
                new TypeEntry((RecordCode)590, 1, StringTable.GetText023()),
                new TypeEntry((RecordCode)591, 1, StringTable.GetText024()),
                new TypeEntry((RecordCode)592, 1, StringTable.GetText025()),
                new TypeEntry((RecordCode)593, 1, StringTable.GetText026()),
                new TypeEntry((RecordCode)594, 1, StringTable.GetText027()),
                new TypeEntry((RecordCode)595, 1, StringTable.GetText028()),
                new TypeEntry((RecordCode)596, 1, StringTable.GetText029()),
                new TypeEntry((RecordCode)597, 0, StringTable.GetText030()),
                new TypeEntry((RecordCode)598, 1, StringTable.GetText031()),
                new TypeEntry((RecordCode)599, 1, StringTable.GetText032()),
                new TypeEntry((RecordCode)600, 1, StringTable.GetText033()),
                new TypeEntry((RecordCode)601, 0, StringTable.GetText034()),
                new TypeEntry((RecordCode)602, 0, StringTable.GetText035()),
                new TypeEntry((RecordCode)603, 0, StringTable.GetText036()),
                new TypeEntry((RecordCode)604, 0, StringTable.GetText037()),
                new TypeEntry((RecordCode)605, 0, StringTable.GetText038()),
                new TypeEntry((RecordCode)606, 0, StringTable.GetText039()),
                new TypeEntry((RecordCode)607, 0, StringTable.GetText040()),
                new TypeEntry((RecordCode)608, 0, StringTable.GetTypeName608()),
                new TypeEntry((RecordCode)609, 1, StringTable.GetText041()),
                new TypeEntry((RecordCode)610, 1, StringTable.GetText042()),
                new TypeEntry((RecordCode)611, 0, StringTable.GetText043()),
                new TypeEntry((RecordCode)612, 2, StringTable.GetTypeName612()),
                new TypeEntry((RecordCode)613, 1, StringTable.GetText044()),
                new TypeEntry((RecordCode)614, 1, StringTable.GetText045()),
                new TypeEntry((RecordCode)615, 3, StringTable.GetText046()),
                new TypeEntry((RecordCode)616, 1, StringTable.GetTypeName616()),
                new TypeEntry((RecordCode)617, 1, StringTable.GetText047()),
                new TypeEntry((RecordCode)618, 1, StringTable.GetText048()),
                new TypeEntry((RecordCode)619, 1, StringTable.GetText049()),
                new TypeEntry((RecordCode)620, 0, StringTable.GetTypeName620()),
                new TypeEntry((RecordCode)621, 1, StringTable.GetText050()),
                new TypeEntry((RecordCode)622, 1, StringTable.GetText051()),
                new TypeEntry((RecordCode)623, 0, StringTable.GetText052()),
                new TypeEntry((RecordCode)624, 0, StringTable.GetText053()),
                new TypeEntry((RecordCode)625, 0, StringTable.GetText054()),
                new TypeEntry((RecordCode)626, 0, StringTable.GetText055()),
                new TypeEntry((RecordCode)627, 0, StringTable.GetTypeName627()),
                new TypeEntry((RecordCode)628, 0, StringTable.GetText056()),
                new TypeEntry((RecordCode)629, 0, StringTable.GetTypeName629()),
                new TypeEntry((RecordCode)630, 0, StringTable.GetTypeName630()),
                new TypeEntry((RecordCode)631, 1, StringTable.GetText057()),
                new TypeEntry((RecordCode)632, 0, StringTable.GetText058()),
                new TypeEntry((RecordCode)633, 0, StringTable.GetText059()),
                new TypeEntry((RecordCode)634, 0, StringTable.GetText060()),
                new TypeEntry((RecordCode)635, 0, StringTable.GetText061()),
                new TypeEntry((RecordCode)636, 0, StringTable.GetText062()),
                new TypeEntry((RecordCode)637, 0, StringTable.GetText063()),
                new TypeEntry((RecordCode)638, 0, StringTable.GetText064()),
                new TypeEntry((RecordCode)639, 0, StringTable.GetText065()),
                new TypeEntry((RecordCode)640, 0, StringTable.GetText066()),
                new TypeEntry((RecordCode)641, 1, StringTable.GetText067()),
                new TypeEntry((RecordCode)642, 1, StringTable.GetText068()),
                new TypeEntry((RecordCode)643, 1, StringTable.GetTypeName643()),
                new TypeEntry((RecordCode)644, 1, StringTable.GetText069()),
                new TypeEntry((RecordCode)645, 1, StringTable.GetText070()),
                new TypeEntry((RecordCode)646, 1, StringTable.GetText071()),
                new TypeEntry((RecordCode)647, 1, StringTable.GetText072()),
                new TypeEntry((RecordCode)648, 0, StringTable.GetText073()),
                new TypeEntry((RecordCode)649, 0, StringTable.GetText074()),
                new TypeEntry((RecordCode)650, 0, StringTable.GetText075()),
                new TypeEntry((RecordCode)651, 0, StringTable.GetTypeName651()),
                new TypeEntry((RecordCode)652, 0, StringTable.GetText076()),
                new TypeEntry((RecordCode)653, 0, StringTable.GetText077()),
                new TypeEntry((RecordCode)654, 0, StringTable.GetText078()),
                new TypeEntry((RecordCode)655, 0, StringTable.GetText079()),
                new TypeEntry((RecordCode)656, 0, StringTable.GetTypeName656()),
                new TypeEntry((RecordCode)657, 0, StringTable.GetText080()),
                new TypeEntry((RecordCode)658, 0, StringTable.GetText081()),
                new TypeEntry((RecordCode)659, 0, StringTable.GetText082()),
                new TypeEntry((RecordCode)660, 1, StringTable.GetText083()),
                new TypeEntry((RecordCode)661, 1, StringTable.GetText084()),
                new TypeEntry((RecordCode)662, 1, StringTable.GetText085()),
                new TypeEntry((RecordCode)663, 2, StringTable.GetText086()),
                new TypeEntry((RecordCode)664, 3, StringTable.GetText087()),
                new TypeEntry((RecordCode)665, 1, StringTable.GetTypeName665()),
                new TypeEntry((RecordCode)666, 1, StringTable.GetText088()),
                new TypeEntry((RecordCode)667, 1, StringTable.GetText089()),
                new TypeEntry((RecordCode)668, 0, StringTable.GetText090()),
                new TypeEntry((RecordCode)669, 0, StringTable.GetTypeName669()),
                new TypeEntry((RecordCode)670, 0, StringTable.GetText091()),
                new TypeEntry((RecordCode)671, 0, StringTable.GetText092()),
                new TypeEntry((RecordCode)672, 0, StringTable.GetText093()),
                new TypeEntry((RecordCode)673, 0, StringTable.GetText094()),
                new TypeEntry((RecordCode)674, 0, StringTable.GetText095()),
                new TypeEntry((RecordCode)675, 0, StringTable.GetText096()),
                new TypeEntry((RecordCode)676, 1, StringTable.GetTypeName676()),
                new TypeEntry((RecordCode)677, 1, StringTable.GetTypeName677()),
                new TypeEntry((RecordCode)678, 1, StringTable.GetText097()),
                new TypeEntry((RecordCode)679, 1, StringTable.GetText098()),
                new TypeEntry((RecordCode)680, 1, StringTable.GetText099()),
                new TypeEntry((RecordCode)681, 1, StringTable.GetText100()),
                new TypeEntry((RecordCode)682, 1, StringTable.GetText101()),
                new TypeEntry((RecordCode)683, 1, StringTable.GetText102()),
                new TypeEntry((RecordCode)684, 1, StringTable.GetText103()),
                new TypeEntry((RecordCode)685, 1, StringTable.GetText104()),
                new TypeEntry((RecordCode)686, 0, StringTable.GetText105()),
                new TypeEntry((RecordCode)687, 0, StringTable.GetText106()),
                new TypeEntry((RecordCode)688, 0, StringTable.GetText107()),
                new TypeEntry((RecordCode)689, 0, StringTable.GetTypeName689()),
                new TypeEntry((RecordCode)690, 0, StringTable.GetText108()),
                new TypeEntry((RecordCode)691, 0, StringTable.GetText109()),
                new TypeEntry((RecordCode)692, 4, StringTable.GetText110()),
                new TypeEntry((RecordCode)693, 0, StringTable.GetText111()),
                new TypeEntry((RecordCode)694, 1, StringTable.GetTypeName694()),
                new TypeEntry((RecordCode)695, 2, StringTable.GetText112()),
                new TypeEntry((RecordCode)696, 3, StringTable.GetText113()),
                new TypeEntry((RecordCode)697, 2, StringTable.GetTypeName697()),
                new TypeEntry((RecordCode)698, 3, StringTable.GetText114()),
                new TypeEntry((RecordCode)699, 2, StringTable.GetText115()),
                new TypeEntry((RecordCode)700, 3, StringTable.GetText116()),
                new TypeEntry((RecordCode)701, 1, StringTable.GetText117()),
                new TypeEntry((RecordCode)702, 0, StringTable.GetText118()),
                new TypeEntry((RecordCode)703, 0, StringTable.GetText119()),
                new TypeEntry((RecordCode)704, 3, StringTable.GetTypeName704()),
                new TypeEntry((RecordCode)705, 3, StringTable.GetText120()),
                new TypeEntry((RecordCode)706, 0, StringTable.GetText121()),
                new TypeEntry((RecordCode)707, 0, StringTable.GetText122()),
                new TypeEntry((RecordCode)708, 4, StringTable.GetText123()),
                new TypeEntry((RecordCode)709, 1, StringTable.GetText124()),
                new TypeEntry((RecordCode)710, 1, StringTable.GetText125()),
                new TypeEntry((RecordCode)711, 1, StringTable.GetText126()),
                new TypeEntry((RecordCode)712, 1, StringTable.GetText127()),
                new TypeEntry((RecordCode)713, 1, StringTable.GetText128()),
                new TypeEntry((RecordCode)714, 1, StringTable.GetText129()),
                new TypeEntry((RecordCode)715, 1, StringTable.GetText130()),
                new TypeEntry((RecordCode)716, 1, StringTable.GetTypeName716()),
                new TypeEntry((RecordCode)717, 1, StringTable.GetText131()),
                new TypeEntry((RecordCode)718, 1, StringTable.GetText132()),
                new TypeEntry((RecordCode)719, 1, StringTable.GetText133()),
                new TypeEntry((RecordCode)720, 1, StringTable.GetText134()),
                new TypeEntry((RecordCode)721, 1, StringTable.GetText135()),
                new TypeEntry((RecordCode)722, 1, StringTable.GetText136()),
                new TypeEntry((RecordCode)723, 4, StringTable.GetText137()),
                new TypeEntry((RecordCode)724, 1, StringTable.GetTypeName724()),
                new TypeEntry((RecordCode)725, 1, StringTable.GetText138()),
                new TypeEntry((RecordCode)726, 1, StringTable.GetText139()),
                new TypeEntry((RecordCode)727, 0, StringTable.GetText140()),
                new TypeEntry((RecordCode)728, 0, StringTable.GetText141()),
                new TypeEntry((RecordCode)729, 0, StringTable.GetText142()),
                new TypeEntry((RecordCode)730, 1, StringTable.GetText143()),
                new TypeEntry((RecordCode)731, 0, StringTable.GetText144()),
                new TypeEntry((RecordCode)732, 0, StringTable.GetText145()),
                new TypeEntry((RecordCode)733, 1, StringTable.GetText146()),
                new TypeEntry((RecordCode)734, 1, StringTable.GetTypeName734()),
                new TypeEntry((RecordCode)735, 1, StringTable.GetText147()),
                new TypeEntry((RecordCode)736, 1, StringTable.GetText148()),
                new TypeEntry((RecordCode)737, 4, StringTable.GetText149()),
                new TypeEntry((RecordCode)738, 4, StringTable.GetText150()),
                new TypeEntry((RecordCode)739, 0, StringTable.GetText151()),
                new TypeEntry((RecordCode)740, 1, StringTable.GetText152()),
                new TypeEntry((RecordCode)741, 1, StringTable.GetText153()),
                new TypeEntry((RecordCode)742, 0, StringTable.GetText154()),
                new TypeEntry((RecordCode)743, 1, StringTable.GetText155()),
                new TypeEntry((RecordCode)744, 0, StringTable.GetText156()),
                new TypeEntry((RecordCode)745, 0, StringTable.GetText157()),
                new TypeEntry((RecordCode)746, 0, StringTable.GetText158()),
                new TypeEntry((RecordCode)747, 0, StringTable.GetText159()),
                new TypeEntry((RecordCode)748, 0, StringTable.GetText160()),
                new TypeEntry((RecordCode)749, 0, StringTable.GetText161()),
                new TypeEntry((RecordCode)750, 0, StringTable.GetText162()),
                new TypeEntry((RecordCode)751, 0, StringTable.GetText163()),
                new TypeEntry((RecordCode)752, 0, StringTable.GetText164()),
                new TypeEntry((RecordCode)753, 0, StringTable.GetText165()),
                new TypeEntry((RecordCode)754, 0, StringTable.GetText166()),
                new TypeEntry((RecordCode)755, 4, StringTable.GetText167()),
                new TypeEntry((RecordCode)756, 1, StringTable.GetText168()),
                new TypeEntry((RecordCode)757, 1, StringTable.GetText169()),
                new TypeEntry((RecordCode)758, 0, StringTable.GetText170()),
                new TypeEntry((RecordCode)759, 0, StringTable.GetText171())
            };
            // This is the step that leaves metadataTypes filled, since nothing else in the class
            // writes to it. Every parent code that CreatePair or the GetCodeMap delegate later
            // looks up must have been added by this call, or the lookup throws
            // KeyNotFoundException.
            TypeTableLoader._generateTables(boxedValues, metadataTypes, boSimpleDataTypes);
        }

        /// <summary>
        /// Assigns 267 keys: 1 to 136 and 138 to 268, with 137 never set. Each line passes a parent
        /// code, a property-name string and a type-name string to CreatePair. In the first run the
        /// parents rise in order with several keys per parent. In the second run, from key 138,
        /// they rise in order with one key each. Insertion order has no effect on lookups.
        /// </summary>
        private void LoadRecordPairs()
        {
            // Key 1 pairs code 1 with what metadataTypes[1].GetProperty returns for
            // GetPropertyName01 and GetTypeName067. GetTypeName067 is the accessor the type list
            // uses as the name of code 67, so property types are passed as name strings, not as
            // RecordCode values. The same name and type reappear under parents 638, 639 and 542 as
            // keys 110, 114 and 226.
            recordPairs[(RecordType)(short)1] = CreatePair((RecordCode)1, StringTable.GetPropertyName01(), StringTable.GetTypeName067());
            // Key numbers are independent of parent codes: key 2 belongs to parent 17 and key 3 to
            // parent 28. The type string GetTypeName608 is one of the accessors the list keeps for
            // a code past 566, where most names come from the GetText series.
            recordPairs[(RecordType)(short)2] = CreatePair((RecordCode)17, StringTable.GetPropertyName02(), StringTable.GetTypeName608());
            // Name 03 is used with many parents, each with its own type. Here it is 28 with type
            // 026. In the first run it is also 183 with 179, 236 with 234, 242 with 237, 384 with
            // 382, 408 with 406, 667 with 665 and 729 with 734. Each time the type accessor number
            // differs from the parent code.
            recordPairs[(RecordType)(short)3] = CreatePair((RecordCode)28, StringTable.GetPropertyName03(), StringTable.GetTypeName026());
            // Keys 4, 5 and 6 all belong to parent 50, so three separate CreatePair calls each
            // index metadataTypes[50] again. The same three name/type combinations repeat for
            // parent 107 as keys 24 to 26. Name 04 with type 052 also appears for parents 437, 638
            // and 648 as keys 86, 103 and 115.
            recordPairs[(RecordType)(short)4] = CreatePair((RecordCode)50, StringTable.GetPropertyName04(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)5] = CreatePair((RecordCode)50, StringTable.GetPropertyName05(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)6] = CreatePair((RecordCode)50, StringTable.GetPropertyName06(), StringTable.GetTypeName651());
            // Parent 56 owns keys 7 to 10 here and key 148 in the later run, five keys in all. Key
            // 148 uses name 14 with type 426, a combination many other parents also use.
            recordPairs[(RecordType)(short)7] = CreatePair((RecordCode)56, StringTable.GetPropertyName07(), StringTable.GetTypeName276());
            recordPairs[(RecordType)(short)8] = CreatePair((RecordCode)56, StringTable.GetPropertyName08(), StringTable.GetTypeName426());
            // The type string for key 9 comes from GetExtraTypeName01, which no TypeEntry in the
            // list above uses. CreatePair forwards it to GetProperty like any other type string;
            // nothing here checks it against the list.
            recordPairs[(RecordType)(short)9] = CreatePair((RecordCode)56, StringTable.GetPropertyName09(), StringTable.GetExtraTypeName01());
            // GetTypeName043 names code 43 in the list, one of the entries whose small integer is
            // 2. It is reused as a type for parents 56, 100, 101, 102, 163, 269, 270, 485, 550,
            // 675 and 694. Key 34 also passes it, but with a null name, so there it is never used.
            recordPairs[(RecordType)(short)10] = CreatePair((RecordCode)56, StringTable.GetPropertyName10(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)11] = CreatePair((RecordCode)90, StringTable.GetPropertyName11(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)12] = CreatePair((RecordCode)90, StringTable.GetPropertyName12(), StringTable.GetTypeName168());
            // Name 13 gets type 255 under parent 90 but type 168 under parent 226 (key 57). The
            // type string belongs to each call, not to the property name, so changing one of these
            // lines does not change the other.
            recordPairs[(RecordType)(short)13] = CreatePair((RecordCode)90, StringTable.GetPropertyName13(), StringTable.GetTypeName255());
            // Keys 14 to 17 for parent 100 and keys 19, 21 and 22 for parent 102 use the same
            // name/type combinations for names 14, 15 and 16. Parent 102 adds name 19 with type
            // 067 and ends with name 20 where parent 100 ends with name 17.
            recordPairs[(RecordType)(short)14] = CreatePair((RecordCode)100, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)15] = CreatePair((RecordCode)100, StringTable.GetPropertyName15(), StringTable.GetTypeName120());
            recordPairs[(RecordType)(short)16] = CreatePair((RecordCode)100, StringTable.GetPropertyName16(), StringTable.GetExtraTypeName02());
            recordPairs[(RecordType)(short)17] = CreatePair((RecordCode)100, StringTable.GetPropertyName17(), StringTable.GetTypeName043());
            // Parent 101 has only this one key. Name 18 appears again under parent 694 as key 132,
            // and both are typed with GetTypeName043.
            recordPairs[(RecordType)(short)18] = CreatePair((RecordCode)101, StringTable.GetPropertyName18(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)19] = CreatePair((RecordCode)102, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)20] = CreatePair((RecordCode)102, StringTable.GetPropertyName19(), StringTable.GetTypeName067());
            recordPairs[(RecordType)(short)21] = CreatePair((RecordCode)102, StringTable.GetPropertyName15(), StringTable.GetTypeName120());
            recordPairs[(RecordType)(short)22] = CreatePair((RecordCode)102, StringTable.GetPropertyName16(), StringTable.GetExtraTypeName02());
            recordPairs[(RecordType)(short)23] = CreatePair((RecordCode)102, StringTable.GetPropertyName20(), StringTable.GetTypeName043());
            // Parent 107 owns keys 24 to 38, fifteen consecutive keys, the longest run for one
            // parent in this method. Two of them, 34 and 36, are stored as null.
            recordPairs[(RecordType)(short)24] = CreatePair((RecordCode)107, StringTable.GetPropertyName04(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)25] = CreatePair((RecordCode)107, StringTable.GetPropertyName05(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)26] = CreatePair((RecordCode)107, StringTable.GetPropertyName06(), StringTable.GetTypeName651());
            // Keys 27 to 32 (parent 107), 104 to 109 (parent 638) and 116 to 121 (parent 648)
            // repeat the same six name/type combinations: names 21 to 26 with types 214, 168, 217,
            // 219, 221 and 052. Editing a type for one of these names under one parent leaves the
            // other two parents as they are.
            recordPairs[(RecordType)(short)27] = CreatePair((RecordCode)107, StringTable.GetPropertyName21(), StringTable.GetTypeName214());
            recordPairs[(RecordType)(short)28] = CreatePair((RecordCode)107, StringTable.GetPropertyName22(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)29] = CreatePair((RecordCode)107, StringTable.GetPropertyName23(), StringTable.GetTypeName217());
            recordPairs[(RecordType)(short)30] = CreatePair((RecordCode)107, StringTable.GetPropertyName24(), StringTable.GetTypeName219());
            recordPairs[(RecordType)(short)31] = CreatePair((RecordCode)107, StringTable.GetPropertyName25(), StringTable.GetTypeName221());
            recordPairs[(RecordType)(short)32] = CreatePair((RecordCode)107, StringTable.GetPropertyName26(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)33] = CreatePair((RecordCode)107, StringTable.GetPropertyName27(), StringTable.GetExtraTypeName03());
            // A null property name makes CreatePair return null before it touches metadataTypes.
            // Key 34 is therefore present but maps to null: GetRecordPairMap()((RecordType)34)
            // gives null, not a tuple, and the type string on this line is never read.
            recordPairs[(RecordType)(short)34] = CreatePair((RecordCode)107, null, StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)35] = CreatePair((RecordCode)107, StringTable.GetPropertyName28(), StringTable.GetTypeName651());
            // Same null case as key 34. The key exists with a null value and GetTypeName309 is not
            // used.
            recordPairs[(RecordType)(short)36] = CreatePair((RecordCode)107, null, StringTable.GetTypeName309());
            // Key 38 gives name 30 the type GetExtraTypeName04. Parent 226 uses that same accessor
            // for name 41 at key 56, so one extra type string can serve several parents.
            recordPairs[(RecordType)(short)37] = CreatePair((RecordCode)107, StringTable.GetPropertyName29(), StringTable.GetTypeName108());
            recordPairs[(RecordType)(short)38] = CreatePair((RecordCode)107, StringTable.GetPropertyName30(), StringTable.GetExtraTypeName04());
            // Parent 163 has a null-valued key 39 but real pairs at key 40 and key 162. One parent
            // can own both null and non-null keys.
            recordPairs[(RecordType)(short)39] = CreatePair((RecordCode)163, null, StringTable.GetExtraTypeName05());
            recordPairs[(RecordType)(short)40] = CreatePair((RecordCode)163, StringTable.GetPropertyName31(), StringTable.GetTypeName043());
            // Name 32 appears with GetExtraTypeName06 for parents 166, 167 and 210, and with
            // GetTypeName209 for parents 211, 212 and 527.
            recordPairs[(RecordType)(short)41] = CreatePair((RecordCode)167, StringTable.GetPropertyName32(), StringTable.GetExtraTypeName06());
            recordPairs[(RecordType)(short)42] = CreatePair((RecordCode)183, StringTable.GetPropertyName03(), StringTable.GetTypeName179());
            recordPairs[(RecordType)(short)43] = CreatePair((RecordCode)211, StringTable.GetPropertyName32(), StringTable.GetTypeName209());
            recordPairs[(RecordType)(short)44] = CreatePair((RecordCode)212, StringTable.GetPropertyName32(), StringTable.GetTypeName209());
            // Parents 225 and 226 share name 33 with type 620 (keys 45 and 55). Parent 329 gives a
            // different name, 50, the same type 620 at key 77.
            recordPairs[(RecordType)(short)45] = CreatePair((RecordCode)225, StringTable.GetPropertyName33(), StringTable.GetTypeName620());
            // Parent 226 owns twelve consecutive keys, 46 to 57, and each call repeats the
            // metadataTypes[226] lookup inside CreatePair. Names 35, 38, 11, 39, 12 and 13 all get
            // type 168 here.
            recordPairs[(RecordType)(short)46] = CreatePair((RecordCode)226, StringTable.GetPropertyName34(), StringTable.GetExtraTypeName07());
            recordPairs[(RecordType)(short)47] = CreatePair((RecordCode)226, StringTable.GetPropertyName35(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)48] = CreatePair((RecordCode)226, StringTable.GetPropertyName36(), StringTable.GetExtraTypeName03());
            recordPairs[(RecordType)(short)49] = CreatePair((RecordCode)226, StringTable.GetPropertyName37(), StringTable.GetTypeName651());
            recordPairs[(RecordType)(short)50] = CreatePair((RecordCode)226, StringTable.GetPropertyName38(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)51] = CreatePair((RecordCode)226, StringTable.GetPropertyName11(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)52] = CreatePair((RecordCode)226, StringTable.GetPropertyName39(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)53] = CreatePair((RecordCode)226, StringTable.GetPropertyName12(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)54] = CreatePair((RecordCode)226, StringTable.GetPropertyName40(), StringTable.GetTypeName067());
            recordPairs[(RecordType)(short)55] = CreatePair((RecordCode)226, StringTable.GetPropertyName33(), StringTable.GetTypeName620());
            recordPairs[(RecordType)(short)56] = CreatePair((RecordCode)226, StringTable.GetPropertyName41(), StringTable.GetExtraTypeName04());
            recordPairs[(RecordType)(short)57] = CreatePair((RecordCode)226, StringTable.GetPropertyName13(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)58] = CreatePair((RecordCode)236, StringTable.GetPropertyName03(), StringTable.GetTypeName234());
            recordPairs[(RecordType)(short)59] = CreatePair((RecordCode)242, StringTable.GetPropertyName03(), StringTable.GetTypeName237());
            recordPairs[(RecordType)(short)60] = CreatePair((RecordCode)251, StringTable.GetPropertyName42(), StringTable.GetTypeName252());
            // Keys 61 to 64 all map to null under parent 254, so four keys are present with null
            // values. Parent 254's only tuple is key 175 in the later run, with name 03 and type
            // 694.
            recordPairs[(RecordType)(short)61] = CreatePair((RecordCode)254, null, StringTable.GetTypeName309());
            recordPairs[(RecordType)(short)62] = CreatePair((RecordCode)254, null, StringTable.GetTypeName309());
            recordPairs[(RecordType)(short)63] = CreatePair((RecordCode)254, null, StringTable.GetTypeName309());
            recordPairs[(RecordType)(short)64] = CreatePair((RecordCode)254, null, StringTable.GetTypeName309());
            // Name 43 with type 426 appears for parents 259, 269 and 270 (keys 65, 67 and 71).
            // Parents 269 and 270 share the same four names, 44, 43, 45 and 46, with identical
            // types, in keys 66 to 73.
            recordPairs[(RecordType)(short)65] = CreatePair((RecordCode)259, StringTable.GetPropertyName43(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)66] = CreatePair((RecordCode)269, StringTable.GetPropertyName44(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)67] = CreatePair((RecordCode)269, StringTable.GetPropertyName43(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)68] = CreatePair((RecordCode)269, StringTable.GetPropertyName45(), StringTable.GetTypeName120());
            recordPairs[(RecordType)(short)69] = CreatePair((RecordCode)269, StringTable.GetPropertyName46(), StringTable.GetExtraTypeName02());
            recordPairs[(RecordType)(short)70] = CreatePair((RecordCode)270, StringTable.GetPropertyName44(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)71] = CreatePair((RecordCode)270, StringTable.GetPropertyName43(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)72] = CreatePair((RecordCode)270, StringTable.GetPropertyName45(), StringTable.GetTypeName120());
            recordPairs[(RecordType)(short)73] = CreatePair((RecordCode)270, StringTable.GetPropertyName46(), StringTable.GetExtraTypeName02());
            // Parent 273 appears in both runs: key 74 here with name 47 and type 704, and key 183
            // later with name 84 and type 290. Type 704 is a GetTypeName accessor the list keeps
            // for code 704.
            recordPairs[(RecordType)(short)74] = CreatePair((RecordCode)273, StringTable.GetPropertyName47(), StringTable.GetTypeName704());
            // Parent 281 has two keys, one typed with GetTypeName285 and one with
            // GetExtraTypeName08.
            recordPairs[(RecordType)(short)75] = CreatePair((RecordCode)281, StringTable.GetPropertyName48(), StringTable.GetTypeName285());
            recordPairs[(RecordType)(short)76] = CreatePair((RecordCode)281, StringTable.GetPropertyName49(), StringTable.GetExtraTypeName08());
            // Parent 329 owns keys 77 to 82 plus key 192 later. Names 52 and 53 use type strings
            // 120 and GetExtraTypeName02, the same types that names 15/16 and 45/46 use under
            // other parents.
            recordPairs[(RecordType)(short)77] = CreatePair((RecordCode)329, StringTable.GetPropertyName50(), StringTable.GetTypeName620());
            recordPairs[(RecordType)(short)78] = CreatePair((RecordCode)329, StringTable.GetPropertyName51(), StringTable.GetExtraTypeName09());
            recordPairs[(RecordType)(short)79] = CreatePair((RecordCode)329, StringTable.GetPropertyName52(), StringTable.GetTypeName120());
            recordPairs[(RecordType)(short)80] = CreatePair((RecordCode)329, StringTable.GetPropertyName53(), StringTable.GetExtraTypeName02());
            recordPairs[(RecordType)(short)81] = CreatePair((RecordCode)329, StringTable.GetPropertyName54(), StringTable.GetTypeName330());
            recordPairs[(RecordType)(short)82] = CreatePair((RecordCode)329, StringTable.GetPropertyName55(), StringTable.GetExtraTypeName10());
            recordPairs[(RecordType)(short)83] = CreatePair((RecordCode)384, StringTable.GetPropertyName03(), StringTable.GetTypeName382());
            recordPairs[(RecordType)(short)84] = CreatePair((RecordCode)408, StringTable.GetPropertyName03(), StringTable.GetTypeName406());
            recordPairs[(RecordType)(short)85] = CreatePair((RecordCode)434, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)86] = CreatePair((RecordCode)437, StringTable.GetPropertyName04(), StringTable.GetTypeName052());
            // Parent 442 uses name 56 with type 237, the same type that parent 242 gives name 03
            // at key 59. Keys 88 and 89 follow with parents 443 and 446 typed 447 and 443.
            recordPairs[(RecordType)(short)87] = CreatePair((RecordCode)442, StringTable.GetPropertyName56(), StringTable.GetTypeName237());
            recordPairs[(RecordType)(short)88] = CreatePair((RecordCode)443, StringTable.GetPropertyName57(), StringTable.GetTypeName447());
            recordPairs[(RecordType)(short)89] = CreatePair((RecordCode)446, StringTable.GetPropertyName58(), StringTable.GetTypeName443());
            // Name 59 with type 694 starts here for parent 485. It recurs in the second run for
            // parents 2, 4, 37, 50, 54, 133, 289, 292 and 728. Parent 435 at key 211 pairs name 59
            // with GetTypeName207 instead.
            recordPairs[(RecordType)(short)90] = CreatePair((RecordCode)485, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)91] = CreatePair((RecordCode)485, StringTable.GetPropertyName60(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)92] = CreatePair((RecordCode)485, StringTable.GetPropertyName61(), StringTable.GetExtraTypeName11());
            recordPairs[(RecordType)(short)93] = CreatePair((RecordCode)485, StringTable.GetPropertyName62(), StringTable.GetExtraTypeName12());
            // Parent 541 pairs name 35 with type 255, whereas parent 226 gives name 35 type 168
            // (key 47). Names 38 and 39 keep type 168 under both parents.
            recordPairs[(RecordType)(short)94] = CreatePair((RecordCode)541, StringTable.GetPropertyName35(), StringTable.GetTypeName255());
            recordPairs[(RecordType)(short)95] = CreatePair((RecordCode)541, StringTable.GetPropertyName38(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)96] = CreatePair((RecordCode)541, StringTable.GetPropertyName39(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)97] = CreatePair((RecordCode)550, StringTable.GetPropertyName63(), StringTable.GetTypeName043());
            // Keys 98 and 99 give two different names, 64 and 65, the same type string,
            // GetExtraTypeName13, under parent 550. CreatePair does not require names or types to
            // be unique within a parent.
            recordPairs[(RecordType)(short)98] = CreatePair((RecordCode)550, StringTable.GetPropertyName64(), StringTable.GetExtraTypeName13());
            recordPairs[(RecordType)(short)99] = CreatePair((RecordCode)550, StringTable.GetPropertyName65(), StringTable.GetExtraTypeName13());
            // Parent 558 gives names 66 and 67 the same type 052, and name 68 type 168.
            recordPairs[(RecordType)(short)100] = CreatePair((RecordCode)558, StringTable.GetPropertyName66(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)101] = CreatePair((RecordCode)558, StringTable.GetPropertyName67(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)102] = CreatePair((RecordCode)558, StringTable.GetPropertyName68(), StringTable.GetTypeName168());
            // Parent 638 owns keys 103 to 113 and key 246 later, twelve entries in all. Keys 110
            // to 113 add names 01, 69, 70 and 71 on top of the six names shared with parents 107
            // and 648.
            recordPairs[(RecordType)(short)103] = CreatePair((RecordCode)638, StringTable.GetPropertyName04(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)104] = CreatePair((RecordCode)638, StringTable.GetPropertyName21(), StringTable.GetTypeName214());
            recordPairs[(RecordType)(short)105] = CreatePair((RecordCode)638, StringTable.GetPropertyName22(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)106] = CreatePair((RecordCode)638, StringTable.GetPropertyName23(), StringTable.GetTypeName217());
            recordPairs[(RecordType)(short)107] = CreatePair((RecordCode)638, StringTable.GetPropertyName24(), StringTable.GetTypeName219());
            recordPairs[(RecordType)(short)108] = CreatePair((RecordCode)638, StringTable.GetPropertyName25(), StringTable.GetTypeName221());
            recordPairs[(RecordType)(short)109] = CreatePair((RecordCode)638, StringTable.GetPropertyName26(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)110] = CreatePair((RecordCode)638, StringTable.GetPropertyName01(), StringTable.GetTypeName067());
            // Type 643 for name 69 is a GetTypeName accessor that the list keeps for code 643,
            // past the point where most names switch to the GetText series.
            recordPairs[(RecordType)(short)111] = CreatePair((RecordCode)638, StringTable.GetPropertyName69(), StringTable.GetTypeName643());
            recordPairs[(RecordType)(short)112] = CreatePair((RecordCode)638, StringTable.GetPropertyName70(), StringTable.GetExtraTypeName14());
            recordPairs[(RecordType)(short)113] = CreatePair((RecordCode)638, StringTable.GetPropertyName71(), StringTable.GetExtraTypeName15());
            recordPairs[(RecordType)(short)114] = CreatePair((RecordCode)639, StringTable.GetPropertyName01(), StringTable.GetTypeName067());
            recordPairs[(RecordType)(short)115] = CreatePair((RecordCode)648, StringTable.GetPropertyName04(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)116] = CreatePair((RecordCode)648, StringTable.GetPropertyName21(), StringTable.GetTypeName214());
            recordPairs[(RecordType)(short)117] = CreatePair((RecordCode)648, StringTable.GetPropertyName22(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)118] = CreatePair((RecordCode)648, StringTable.GetPropertyName23(), StringTable.GetTypeName217());
            recordPairs[(RecordType)(short)119] = CreatePair((RecordCode)648, StringTable.GetPropertyName24(), StringTable.GetTypeName219());
            recordPairs[(RecordType)(short)120] = CreatePair((RecordCode)648, StringTable.GetPropertyName25(), StringTable.GetTypeName221());
            recordPairs[(RecordType)(short)121] = CreatePair((RecordCode)648, StringTable.GetPropertyName26(), StringTable.GetTypeName052());
            recordPairs[(RecordType)(short)122] = CreatePair((RecordCode)667, StringTable.GetPropertyName03(), StringTable.GetTypeName665());
            // Parent 675 gives four of its six names (73, 74, 76 and 77) type 168, name 72 type
            // 043, and name 75 GetExtraTypeName16.
            recordPairs[(RecordType)(short)123] = CreatePair((RecordCode)675, StringTable.GetPropertyName72(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)124] = CreatePair((RecordCode)675, StringTable.GetPropertyName73(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)125] = CreatePair((RecordCode)675, StringTable.GetPropertyName74(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)126] = CreatePair((RecordCode)675, StringTable.GetPropertyName75(), StringTable.GetExtraTypeName16());
            recordPairs[(RecordType)(short)127] = CreatePair((RecordCode)675, StringTable.GetPropertyName76(), StringTable.GetTypeName168());
            recordPairs[(RecordType)(short)128] = CreatePair((RecordCode)675, StringTable.GetPropertyName77(), StringTable.GetTypeName168());
            // Parents 679 and 682 both use name 03, with types 677 and 676. Type 676 is also given
            // to name 80 under parent 694 at key 134.
            recordPairs[(RecordType)(short)129] = CreatePair((RecordCode)679, StringTable.GetPropertyName03(), StringTable.GetTypeName677());
            recordPairs[(RecordType)(short)130] = CreatePair((RecordCode)682, StringTable.GetPropertyName03(), StringTable.GetTypeName676());
            // Code 694 acts here as a parent, owning keys 131 to 135. GetTypeName694 is also the
            // type string for names 59 and 03 under many other parents, so one code can be both a
            // parent and a property type.
            recordPairs[(RecordType)(short)131] = CreatePair((RecordCode)694, StringTable.GetPropertyName78(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)132] = CreatePair((RecordCode)694, StringTable.GetPropertyName18(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)133] = CreatePair((RecordCode)694, StringTable.GetPropertyName79(), StringTable.GetTypeName043());
            recordPairs[(RecordType)(short)134] = CreatePair((RecordCode)694, StringTable.GetPropertyName80(), StringTable.GetTypeName676());
            recordPairs[(RecordType)(short)135] = CreatePair((RecordCode)694, StringTable.GetPropertyName81(), StringTable.GetExtraTypeName17());
            // Key 136 ends the first run. Key 137 is never assigned, so the GetRecordPairMap
            // function throws KeyNotFoundException for it instead of returning null. A pair added
            // as 137 would fill that slot without moving any other key.
            recordPairs[(RecordType)(short)136] = CreatePair((RecordCode)729, StringTable.GetPropertyName03(), StringTable.GetTypeName734());
            // From key 138 on, each parent code occurs once and the parents rise from 2 to 754.
            // Parents 50, 56, 163, 254, 269, 270, 273, 329, 437, 550 and 638 also own keys in the
            // first run, so their properties are split across both runs.
            recordPairs[(RecordType)(short)138] = CreatePair((RecordCode)2, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)139] = CreatePair((RecordCode)4, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            // Name 82 carries type 036 every time it appears in this method, for parents 8, 202,
            // 208, 209, 376, 551 and 627.
            recordPairs[(RecordType)(short)140] = CreatePair((RecordCode)8, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            // Names 83 and 14 take type 426 every time they appear. Name 83 is used for parents
            // such as 14, 92 and 105, and name 14 for parents such as 55, 56 and 74.
            recordPairs[(RecordType)(short)141] = CreatePair((RecordCode)14, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)142] = CreatePair((RecordCode)37, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            // Name 84 is paired with type 290 for every parent that uses it: 41, 273, 327, 438,
            // 580, 638 and 702.
            recordPairs[(RecordType)(short)143] = CreatePair((RecordCode)41, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            // Name 85 gets a different type string for each parent, and each type accessor number
            // is a little above the parent code. Examples: 45 with 047, 60 with 062, 69 with 072,
            // 84 with 088, up to 720 with 724.
            recordPairs[(RecordType)(short)144] = CreatePair((RecordCode)45, StringTable.GetPropertyName85(), StringTable.GetTypeName047());
            recordPairs[(RecordType)(short)145] = CreatePair((RecordCode)50, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)146] = CreatePair((RecordCode)54, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)147] = CreatePair((RecordCode)55, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)148] = CreatePair((RecordCode)56, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)149] = CreatePair((RecordCode)60, StringTable.GetPropertyName85(), StringTable.GetTypeName062());
            // Parent 66 uses name 03 with type 694. In the first run, name 03 usually comes with a
            // type numbered near the parent, but the pairing is set line by line, not by a rule.
            recordPairs[(RecordType)(short)150] = CreatePair((RecordCode)66, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)151] = CreatePair((RecordCode)69, StringTable.GetPropertyName85(), StringTable.GetTypeName072());
            recordPairs[(RecordType)(short)152] = CreatePair((RecordCode)74, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)153] = CreatePair((RecordCode)84, StringTable.GetPropertyName85(), StringTable.GetTypeName088());
            recordPairs[(RecordType)(short)154] = CreatePair((RecordCode)92, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)155] = CreatePair((RecordCode)93, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)156] = CreatePair((RecordCode)105, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            // Name 86 pairs with type 227 for parents 108, 120, 231, 271 and 330.
            recordPairs[(RecordType)(short)157] = CreatePair((RecordCode)108, StringTable.GetPropertyName86(), StringTable.GetTypeName227());
            recordPairs[(RecordType)(short)158] = CreatePair((RecordCode)120, StringTable.GetPropertyName86(), StringTable.GetTypeName227());
            // Name 87 pairs with type 557 for parents 122, 418, 419, 620 and 688. Code 620 is also
            // a type string elsewhere, for names 33 and 50, so a code can be both a parent and a
            // property type.
            recordPairs[(RecordType)(short)159] = CreatePair((RecordCode)122, StringTable.GetPropertyName87(), StringTable.GetTypeName557());
            recordPairs[(RecordType)(short)160] = CreatePair((RecordCode)129, StringTable.GetPropertyName85(), StringTable.GetTypeName131());
            recordPairs[(RecordType)(short)161] = CreatePair((RecordCode)133, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)162] = CreatePair((RecordCode)163, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)163] = CreatePair((RecordCode)166, StringTable.GetPropertyName32(), StringTable.GetExtraTypeName06());
            recordPairs[(RecordType)(short)164] = CreatePair((RecordCode)171, StringTable.GetPropertyName85(), StringTable.GetTypeName177());
            recordPairs[(RecordType)(short)165] = CreatePair((RecordCode)198, StringTable.GetPropertyName88(), StringTable.GetTypeName689());
            recordPairs[(RecordType)(short)166] = CreatePair((RecordCode)199, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)167] = CreatePair((RecordCode)202, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            // Parent 205 gives name 89 type 435, and parent 435 appears later as key 211.
            // CreatePair reads only metadataTypes[parent] and passes the type as a string, so the
            // order of keys does not depend on which codes are used as types.
            recordPairs[(RecordType)(short)168] = CreatePair((RecordCode)205, StringTable.GetPropertyName89(), StringTable.GetTypeName435());
            recordPairs[(RecordType)(short)169] = CreatePair((RecordCode)206, StringTable.GetPropertyName90(), StringTable.GetTypeName165());
            recordPairs[(RecordType)(short)170] = CreatePair((RecordCode)207, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)171] = CreatePair((RecordCode)208, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            recordPairs[(RecordType)(short)172] = CreatePair((RecordCode)209, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            recordPairs[(RecordType)(short)173] = CreatePair((RecordCode)210, StringTable.GetPropertyName32(), StringTable.GetExtraTypeName06());
            recordPairs[(RecordType)(short)174] = CreatePair((RecordCode)231, StringTable.GetPropertyName86(), StringTable.GetTypeName227());
            recordPairs[(RecordType)(short)175] = CreatePair((RecordCode)254, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            // Parent 258 uses type 259, and code 259 is itself a parent at key 65. Again the type
            // is only a string forwarded to GetProperty.
            recordPairs[(RecordType)(short)176] = CreatePair((RecordCode)258, StringTable.GetPropertyName91(), StringTable.GetTypeName259());
            recordPairs[(RecordType)(short)177] = CreatePair((RecordCode)260, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)178] = CreatePair((RecordCode)264, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)179] = CreatePair((RecordCode)265, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)180] = CreatePair((RecordCode)269, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)181] = CreatePair((RecordCode)270, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)182] = CreatePair((RecordCode)271, StringTable.GetPropertyName86(), StringTable.GetTypeName227());
            recordPairs[(RecordType)(short)183] = CreatePair((RecordCode)273, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)184] = CreatePair((RecordCode)288, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)185] = CreatePair((RecordCode)289, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)186] = CreatePair((RecordCode)292, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            // Parent 300's type comes from GetExtraTypeName18. Like the other GetExtraTypeName
            // accessors, it is not the name given to any code in the list.
            recordPairs[(RecordType)(short)187] = CreatePair((RecordCode)300, StringTable.GetPropertyName92(), StringTable.GetExtraTypeName18());
            recordPairs[(RecordType)(short)188] = CreatePair((RecordCode)305, StringTable.GetPropertyName85(), StringTable.GetTypeName307());
            recordPairs[(RecordType)(short)189] = CreatePair((RecordCode)312, StringTable.GetPropertyName85(), StringTable.GetTypeName316());
            recordPairs[(RecordType)(short)190] = CreatePair((RecordCode)323, StringTable.GetPropertyName85(), StringTable.GetTypeName325());
            recordPairs[(RecordType)(short)191] = CreatePair((RecordCode)327, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)192] = CreatePair((RecordCode)329, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)193] = CreatePair((RecordCode)330, StringTable.GetPropertyName86(), StringTable.GetTypeName227());
            recordPairs[(RecordType)(short)194] = CreatePair((RecordCode)346, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            // Name 42 with type 252 occurs for parents 251, 358 and 502.
            recordPairs[(RecordType)(short)195] = CreatePair((RecordCode)358, StringTable.GetPropertyName42(), StringTable.GetTypeName252());
            recordPairs[(RecordType)(short)196] = CreatePair((RecordCode)372, StringTable.GetPropertyName93(), StringTable.GetTypeName376());
            recordPairs[(RecordType)(short)197] = CreatePair((RecordCode)373, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)198] = CreatePair((RecordCode)374, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)199] = CreatePair((RecordCode)376, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            recordPairs[(RecordType)(short)200] = CreatePair((RecordCode)377, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)201] = CreatePair((RecordCode)378, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)202] = CreatePair((RecordCode)389, StringTable.GetPropertyName85(), StringTable.GetTypeName393());
            recordPairs[(RecordType)(short)203] = CreatePair((RecordCode)401, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)204] = CreatePair((RecordCode)402, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)205] = CreatePair((RecordCode)403, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)206] = CreatePair((RecordCode)409, StringTable.GetPropertyName03(), StringTable.GetTypeName734());
            // Name 94 with type 021 occurs for parents 416 and 487.
            recordPairs[(RecordType)(short)207] = CreatePair((RecordCode)416, StringTable.GetPropertyName94(), StringTable.GetTypeName021());
            recordPairs[(RecordType)(short)208] = CreatePair((RecordCode)418, StringTable.GetPropertyName87(), StringTable.GetTypeName557());
            recordPairs[(RecordType)(short)209] = CreatePair((RecordCode)419, StringTable.GetPropertyName87(), StringTable.GetTypeName557());
            recordPairs[(RecordType)(short)210] = CreatePair((RecordCode)428, StringTable.GetPropertyName85(), StringTable.GetTypeName430());
            // This is the one parent in the method that gives name 59 a type other than 694.
            recordPairs[(RecordType)(short)211] = CreatePair((RecordCode)435, StringTable.GetPropertyName59(), StringTable.GetTypeName207());
            recordPairs[(RecordType)(short)212] = CreatePair((RecordCode)436, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)213] = CreatePair((RecordCode)437, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)214] = CreatePair((RecordCode)438, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)215] = CreatePair((RecordCode)439, StringTable.GetPropertyName03(), StringTable.GetTypeName665());
            recordPairs[(RecordType)(short)216] = CreatePair((RecordCode)460, StringTable.GetPropertyName85(), StringTable.GetTypeName464());
            recordPairs[(RecordType)(short)217] = CreatePair((RecordCode)470, StringTable.GetPropertyName85(), StringTable.GetTypeName476());
            recordPairs[(RecordType)(short)218] = CreatePair((RecordCode)487, StringTable.GetPropertyName94(), StringTable.GetTypeName021());
            recordPairs[(RecordType)(short)219] = CreatePair((RecordCode)497, StringTable.GetPropertyName85(), StringTable.GetTypeName499());
            recordPairs[(RecordType)(short)220] = CreatePair((RecordCode)502, StringTable.GetPropertyName42(), StringTable.GetTypeName252());
            recordPairs[(RecordType)(short)221] = CreatePair((RecordCode)503, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)222] = CreatePair((RecordCode)510, StringTable.GetPropertyName85(), StringTable.GetTypeName512());
            recordPairs[(RecordType)(short)223] = CreatePair((RecordCode)522, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)224] = CreatePair((RecordCode)527, StringTable.GetPropertyName32(), StringTable.GetTypeName209());
            recordPairs[(RecordType)(short)225] = CreatePair((RecordCode)533, StringTable.GetPropertyName85(), StringTable.GetTypeName534());
            recordPairs[(RecordType)(short)226] = CreatePair((RecordCode)542, StringTable.GetPropertyName01(), StringTable.GetTypeName067());
            recordPairs[(RecordType)(short)227] = CreatePair((RecordCode)550, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)228] = CreatePair((RecordCode)551, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            recordPairs[(RecordType)(short)229] = CreatePair((RecordCode)553, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)230] = CreatePair((RecordCode)562, StringTable.GetPropertyName85(), StringTable.GetTypeName564());
            // Parent 571 is typed with GetTypeName573, and code 573 is the first code past 566
            // that keeps a GetTypeName accessor in the list.
            recordPairs[(RecordType)(short)231] = CreatePair((RecordCode)571, StringTable.GetPropertyName85(), StringTable.GetTypeName573());
            recordPairs[(RecordType)(short)232] = CreatePair((RecordCode)580, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)233] = CreatePair((RecordCode)601, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)234] = CreatePair((RecordCode)604, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)235] = CreatePair((RecordCode)605, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            // Parent 608 pairs name 03 with type 665, as do parents 439 (key 215) and 667 (key
            // 122).
            recordPairs[(RecordType)(short)236] = CreatePair((RecordCode)608, StringTable.GetPropertyName03(), StringTable.GetTypeName665());
            recordPairs[(RecordType)(short)237] = CreatePair((RecordCode)614, StringTable.GetPropertyName85(), StringTable.GetTypeName616());
            recordPairs[(RecordType)(short)238] = CreatePair((RecordCode)620, StringTable.GetPropertyName87(), StringTable.GetTypeName557());
            recordPairs[(RecordType)(short)239] = CreatePair((RecordCode)623, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)240] = CreatePair((RecordCode)624, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)241] = CreatePair((RecordCode)625, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            // Keys 242 to 245 link codes 626 to 630: 626 with type 630, 627 with name 82 and type
            // 036, 629 with type 627, and 630 with type 629. Types 627, 629 and 630 are
            // GetTypeName accessors that the list keeps for those codes.
            recordPairs[(RecordType)(short)242] = CreatePair((RecordCode)626, StringTable.GetPropertyName95(), StringTable.GetTypeName630());
            recordPairs[(RecordType)(short)243] = CreatePair((RecordCode)627, StringTable.GetPropertyName82(), StringTable.GetTypeName036());
            recordPairs[(RecordType)(short)244] = CreatePair((RecordCode)629, StringTable.GetPropertyName96(), StringTable.GetTypeName627());
            recordPairs[(RecordType)(short)245] = CreatePair((RecordCode)630, StringTable.GetPropertyName97(), StringTable.GetTypeName629());
            recordPairs[(RecordType)(short)246] = CreatePair((RecordCode)638, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)247] = CreatePair((RecordCode)654, StringTable.GetPropertyName85(), StringTable.GetTypeName656());
            recordPairs[(RecordType)(short)248] = CreatePair((RecordCode)668, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)249] = CreatePair((RecordCode)669, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)250] = CreatePair((RecordCode)670, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)251] = CreatePair((RecordCode)671, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            // Parent 672 uses type 669, another code past 566 that keeps a GetTypeName accessor in
            // the list. Parent 669 itself has key 249.
            recordPairs[(RecordType)(short)252] = CreatePair((RecordCode)672, StringTable.GetPropertyName98(), StringTable.GetTypeName669());
            recordPairs[(RecordType)(short)253] = CreatePair((RecordCode)673, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)254] = CreatePair((RecordCode)686, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)255] = CreatePair((RecordCode)687, StringTable.GetPropertyName83(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)256] = CreatePair((RecordCode)688, StringTable.GetPropertyName87(), StringTable.GetTypeName557());
            recordPairs[(RecordType)(short)257] = CreatePair((RecordCode)702, StringTable.GetPropertyName84(), StringTable.GetTypeName290());
            recordPairs[(RecordType)(short)258] = CreatePair((RecordCode)703, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)259] = CreatePair((RecordCode)706, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)260] = CreatePair((RecordCode)712, StringTable.GetPropertyName85(), StringTable.GetTypeName716());
            recordPairs[(RecordType)(short)261] = CreatePair((RecordCode)720, StringTable.GetPropertyName85(), StringTable.GetTypeName724());
            recordPairs[(RecordType)(short)262] = CreatePair((RecordCode)728, StringTable.GetPropertyName59(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)263] = CreatePair((RecordCode)730, StringTable.GetPropertyName03(), StringTable.GetTypeName734());
            recordPairs[(RecordType)(short)264] = CreatePair((RecordCode)731, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)265] = CreatePair((RecordCode)732, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            recordPairs[(RecordType)(short)266] = CreatePair((RecordCode)739, StringTable.GetPropertyName14(), StringTable.GetTypeName426());
            recordPairs[(RecordType)(short)267] = CreatePair((RecordCode)742, StringTable.GetPropertyName03(), StringTable.GetTypeName694());
            // This is the last key. A new pair needs an unused RecordType key. Reusing any of 1 to
            // 268 overwrites that entry without an error, because the indexer assigns rather than
            // adds.
            recordPairs[(RecordType)(short)268] = CreatePair((RecordCode)754, StringTable.GetPropertyName99(), StringTable.GetExtraTypeName19());
        }

        /// <summary>
        /// Returns null when propertyName is null. Otherwise it returns a tuple of the parent code
        /// and the PropertyDefinition from the parent's MetadataType. The parent must already be in
        /// metadataTypes, which is why LoadTypeTables runs first. propTypeName is forwarded
        /// unchanged and is not checked here.
        /// </summary>
        private Tuple<RecordCode, PropertyDefinition> CreatePair(RecordCode parent, string propertyName, string propTypeName)
        {
            // The null test comes before the dictionary lookup. A pair with a null name therefore
            // never needs its parent code to exist in metadataTypes and never calls GetProperty.
            if (propertyName == null)
            {
                // Storing null instead of skipping the key keeps the key present in recordPairs.
                // Callers of GetRecordPairMap then get null rather than a KeyNotFoundException.
                return null;
            }
            // Two steps happen in this expression. metadataTypes[parent] throws
            // KeyNotFoundException if the code is absent, and GetProperty then receives the name
            // and type strings in that order. For key 2, parent is code 17, so the stored tuple
            // holds 17 and what metadataTypes[17].GetProperty returns for GetPropertyName02 and
            // GetTypeName608.
            return Tuple.Create(parent, metadataTypes[parent].GetProperty(propertyName, propTypeName));
        }
    }
}
