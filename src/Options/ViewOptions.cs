/*
 * Combinable view flags, where None (0) means no option is set.
 */
using System;

namespace Options {
	[Flags]
	public enum ViewOptions {
		None=0,
		Compact=1,
		Expanded=2
	}
}
