/*
 * Builds a nested task that holds an array of item strings and an options object. When its
 * overridden work method runs, it passes both, along with the task itself, to TaskRunner.czn. Its
 * base class receives the task name and a string loaded from ResourceStrings. The static string
 * fields are filled from ResourceStrings when the type is first initialized.
 */
namespace AssemblyInspection {
    public partial class ArchiveLoader : ArchiveBase, System.IDisposable {

        public partial class ArchiveTask
        : __nef2d127de37b942baad06145.__n7e9addfc89f89c9f822a22ba {
            /// <summary>
            /// The array and options are stored by reference without null checks, so changes the
            /// caller later makes to the array's elements are seen when the work runs.
            /// </summary>
            public ArchiveTask(string name, string[] items, ArchiveOptions options) : base(name, (string)ResourceStrings.ffn())
            { this.dkv = items; this.dku = options; }

            protected override void __ndacec99a3962ee0177b9a9b8()
            {
                // The task instance goes in as the middle argument, between the stored items and
                // options.
                TaskRunner.czn(this.dkv, this, this.dku);
            }

            static bool flag = false;

            static string Key01 = (string)ResourceStrings.few();
            static string Key02 = (string)ResourceStrings.fex();
            static string Key03 = (string)ResourceStrings.fey();
            static string Key04 = (string)ResourceStrings.fez();
            static string Key05 = (string)ResourceStrings.ffa();
            static string Key06 = (string)ResourceStrings.ffb();
            static string Key07 = (string)ResourceStrings.ffc();
            static string Key08 = (string)ResourceStrings.ffd();

            static string Key09 = (string)ResourceStrings.ffd();
            static string Key10 = (string)ResourceStrings.ffd();

            static string Key11 = (string)ResourceStrings.ffe();

            static string Key12 = (string)ResourceStrings.fff();
            static string Key13 = (string)ResourceStrings.ffg();
            static string Key14 = (string)ResourceStrings.ffh();

            static string Key15 = (string)ResourceStrings.ffi();
            static string Key16 = (string)ResourceStrings.euw();
            static string Key17 = (string)ResourceStrings.ffj();
            static string Key18 = (string)ResourceStrings.ffk();
            static string Key19 = (string)ResourceStrings.ffl();

            static string Key20 = (string)ResourceStrings.fcf();
            static string Key21 = (string)ResourceStrings.ffm();
        }
    }
}
