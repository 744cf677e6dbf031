/*
 * Declares an enum of two values, whose default value is NotInited.
 */
using System.IO.Pipes;
using System.Windows.Threading;

namespace CommonCS {
	public enum SingleInstanceModes {
		NotInited,
		ForEveryUser,
	}
}
