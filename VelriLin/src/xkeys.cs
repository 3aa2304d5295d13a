/*
 * Declares the managed view of a COM control: an enum of device kinds, the dispatch source
 * interface __xkeys whose methods the control calls to raise events, one delegate type per source
 * method, and the imported coclass xkeysClass with its default interface _xkeys. Code creates the
 * control with new xkeys(), which the CoClass attribute maps to xkeysClass. It calls WriteUnitID,
 * SetLED and Restart through _xkeys and subscribes to events through __xkeys_Event. Each
 * subscription is handed to __xkeys_EventProvider, the provider named by the ComEventInterface
 * attribute.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VelriLin
{
	// Summary:
	//     Specifies an XKeys product type.
	[GuidAttribute("72391F9E-C929-400B-BF1F-D2F401DB164F")]
	public enum DeviceType 
	{
		// Summary:
		//     No device
		NoDevice = 0,
		/// <summary>
		/// Values are explicit, so each member keeps a fixed integer whatever the declaration
		/// order; the integer is what crosses the COM boundary, so renumbering a member changes its
		/// meaning.
		/// </summary>
		Editor = 1,
		Controller = 2,
		FP_SI_Matrix = 3,
		Footpedal = 4,
		SwitchInterface = 5,
		Matrix = 6,
		Stick = 7,
		Desktop = 8,
		Pro = 9,
		LCD = 10,
		//
		// Summary:
		//     Unknown device
		Unknown = 11,
	}

	/// <summary>
	/// Source interface of the control, reachable only through IDispatch. The control raises an
	/// event by invoking one of these members by DispId on each connected sink, so the DispIds must
	/// keep matching the control's numbering, while names and declaration order do not affect
	/// dispatch.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("25AADE57-91C7-445C-A45A-497A27297495")]
	public interface __xkeys
	{
		/// <summary>
		/// PreserveSig keeps each signature exactly as declared; every argument is an input short
		/// or string, and nothing is returned to the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(1)]
		void ButtonChange([In]short index, [In]short state);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShuttleChange([In]short segment);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void JogChange([In]short delta, [In]short value);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		void JoystickChange([In]short X, [In]short Y, [In]short Z);

		/// <summary>
		/// The card data arrives as a BSTR and is marshaled to a managed string before the sink
		/// sees it.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(5)]
		void Swiper([In][MarshalAs(UnmanagedType.BStr)]string Data);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SwiperError();

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(7)]
		void ProgSwitchChange([In]short state);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Unplug();
	}

	/// <summary>
	/// Each delegate mirrors one __xkeys method argument for argument, so a sink can pass the
	/// control's values straight through; ComVisible(false) keeps these types out of anything
	/// exported to COM.
	/// </summary>
	[ComVisible(false)]
	public delegate void __xkeys_ButtonChangeEventHandler ([In]short index, [In]short state);

	[ComVisible(false)]
	public delegate void __xkeys_JogChangeEventHandler ([In]short delta, [In]short value);

	[ComVisible(false)]
	public delegate void __xkeys_JoystickChangeEventHandler ([In]short X, [In]short Y, [In]short Z);

	[ComVisible(false)]
	public delegate void __xkeys_ProgSwitchChangeEventHandler ([In]short state);

	[ComVisible(false)]
	public delegate void __xkeys_ShuttleChangeEventHandler ([In]short segment);

	[ComVisible(false)]
	public delegate void __xkeys_SwiperErrorEventHandler ();

	[ComVisible(false)]
	public delegate void __xkeys_SwiperEventHandler ([In][MarshalAs(UnmanagedType.BStr)]string Data);

	[ComVisible(false)]
	public delegate void __xkeys_UnplugEventHandler();

	/// <summary>
	/// Imported coclass: the runtime creates the COM object from the class GUID, and the extern
	/// members have no managed body, so calls go straight to the control. ComSourceInterfaces ties
	/// the events below to the __xkeys source interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(__xkeys))]
	[ComImport]
	[GuidAttribute("CDB0A18C-1657-433C-92FF-8D42BAD8D6FF")]
	[TypeLibType(TypeLibTypeFlags.FControl)]
	public class xkeysClass : _xkeys, xkeys, __xkeys_Event
	{
		/// <summary>
		/// The [In][Out] ref parameter sends newUID to the control and copies the value back, so
		/// the caller's variable may hold a different value after the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809373)]
		public extern virtual bool WriteUnitID([In][Out]ref short newUID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809374)]
		public extern virtual void SetLED([In]short index, [In]short state);

		/// <summary>
		/// The result is marshaled as a VARIANT and arrives as whatever managed object that VARIANT
		/// converts to.
		/// </summary>
		[DispId(1610809375)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object Restart();

		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void _VtblGap7_482();

		/// <summary>
		/// Adding or removing a handler on any of these events goes through __xkeys_Event to the
		/// provider, which connects one sink per handler to the control.
		/// </summary>
		public extern virtual event __xkeys_ButtonChangeEventHandler ButtonChange;

		public extern virtual event __xkeys_ShuttleChangeEventHandler ShuttleChange;

		public extern virtual event __xkeys_JogChangeEventHandler JogChange;

		public extern virtual event __xkeys_JoystickChangeEventHandler JoystickChange;

		public extern virtual event __xkeys_SwiperEventHandler Swiper;

		public extern virtual event __xkeys_SwiperErrorEventHandler SwiperError;

		public extern virtual event __xkeys_ProgSwitchChangeEventHandler ProgSwitchChange;

		public extern virtual event __xkeys_UnplugEventHandler Unplug;
	}

	/// <summary>
	/// The events of the source interface __xkeys. ComEventInterface names the provider that the
	/// runtime creates to connect handlers to the control's connection point.
	/// </summary>
	[ComEventInterface(typeof(__xkeys), typeof(__xkeys_EventProvider))]
	[ComVisible(false)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface __xkeys_Event
	{
		event __xkeys_ButtonChangeEventHandler ButtonChange;

		event __xkeys_ShuttleChangeEventHandler ShuttleChange;

		event __xkeys_JogChangeEventHandler JogChange;

		event __xkeys_JoystickChangeEventHandler JoystickChange;

		event __xkeys_SwiperEventHandler Swiper;

		event __xkeys_SwiperErrorEventHandler SwiperError;

		event __xkeys_ProgSwitchChangeEventHandler ProgSwitchChange;

		event __xkeys_UnplugEventHandler Unplug;
	}

	/// <summary>
	/// The coclass interface: new xkeys() creates an xkeysClass.
	/// </summary>
	[ComImport]
	[GuidAttribute("A3F4A684-8E12-478B-832F-D037A17914D3")]
	[CoClass(typeof(xkeysClass))]
	public interface xkeys : _xkeys, __xkeys_Event
	{
	}

	/// <summary>
	/// Default interface of the control; FDual lets it be called through the vtable as well as
	/// through IDispatch. It carries the same GUID as xkeys, which adds only the coclass mapping
	/// and the events.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	[GuidAttribute("A3F4A684-8E12-478B-832F-D037A17914D3")]
	public interface _xkeys
	{
		/// <summary>
		/// Placed first because in an imported interface the declaration order fixes the vtable
		/// slots; moving or removing it shifts the slots through which WriteUnitID, SetLED and
		/// Restart are called.
		/// </summary>
		[SpecialName]
		void _VtblGap7_482();

		[DispId(1610809373)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool WriteUnitID([In][Out]ref short newUID);

		[DispId(1610809374)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLED([In]short index, [In]short state);

		[DispId(1610809375)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object Restart();
	}
}
