/*
 * Builds an adapter that hands its host and item source to the base class and keeps the given
 * member set.
 */
using CodeModel;

namespace App.Resources
{
	internal partial class Reporting
	{
		internal partial class Adapters
		{
			internal partial class CustomAdapter : AdapterBase
			{
				internal CustomAdapter(AdapterHost host, ItemSource source, MemberSet memberSet) : base(host, source)
				{
					members=memberSet;
				}
			}
		}
	}
}
