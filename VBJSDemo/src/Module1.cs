/*
 * Declares the native hidlib functions that list devices for a vendor ID, then set up, read,
 * write, close and clean up a device named by an integer handle.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;

namespace VBJSDemo
{
	/// <summary>
	/// StandardModule makes these members callable from Visual Basic code without the class name.
	/// </summary>
	[StandardModule]
	internal sealed class Module1
	{
		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int EnumeratePIE(int VID, ref int info, ref int count);

		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int SetupInterface(int hnd);

		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int GetReadLength(int hnd);

		/// <summary>
		/// Only a reference to one byte is passed, so a buffer goes in as its first element;
		/// SetLastError keeps the native error code for Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int ReadData(int hnd, ref byte data);

		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int WriteData(int hnd, ref byte data);

		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern void CloseInterface(int hnd);

		[DllImport("hidlib", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern void CleanupInterface(int hnd);
	}
}
