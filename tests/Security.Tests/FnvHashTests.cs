using Xunit;

// The tests share the reader's settings and WinForms controls: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	public class FnvHashTests
	{
		[Fact]
		public void FnvHashSeparatesNullFromEmptyAndFollowsFnv1a()
		{
			Assert.Equal(0u, FnvHash.ComputeHash(null));
			Assert.Equal(2166136261u, FnvHash.ComputeHash(""));
			Assert.Equal(0xE40C292Cu, FnvHash.ComputeHash("a"));
		}
	}
}
