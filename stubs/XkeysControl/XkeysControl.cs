// Stand-in for the keypad device's COM control (the coclass xkeysClass) and for the runtime's
// part in it: neither the control nor COM activation exists on this machine. It keeps what the
// commands send, and its caller plays the device with Raise and Release.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VelriLin.Stubs
{
	public class XkeysControl : xkeys, UCOMIConnectionPointContainer, UCOMIConnectionPoint
	{
		public short UnitID;

		public Dictionary<short, short> LedStates = new Dictionary<short, short>();

		public int RestartCount;

		private __xkeys_Event m_EventProvider;

		private Dictionary<int, __xkeys> m_Sinks = new Dictionary<int, __xkeys>();

		private int m_LastCookie;

		/// <summary>
		/// Creates the provider that __xkeys_Event's ComEventInterface attribute names, with this
		/// control as its connection point container, as the runtime does for a control's events.
		/// </summary>
		public XkeysControl()
		{
			ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(__xkeys_Event), typeof(ComEventInterfaceAttribute));
			m_EventProvider = (__xkeys_Event)Activator.CreateInstance(attribute.EventProvider, new object[] { this });
		}

		public int SinkCount
		{
			get
			{
				return m_Sinks.Count;
			}
		}

		/// <summary>
		/// Plays the device: every connected sink receives the call.
		/// </summary>
		public void Raise(Action<__xkeys> call)
		{
			foreach (__xkeys sink in new List<__xkeys>(m_Sinks.Values))
			{
				call(sink);
			}
		}

		/// <summary>
		/// The control's final release, on which the runtime disposes the event provider.
		/// </summary>
		public void Release()
		{
			((IDisposable)m_EventProvider).Dispose();
		}

		/// <summary>
		/// Virtual, so that the runtime maps it to _xkeys's slot: the compiler does not see a
		/// vtable gap of another assembly.
		/// </summary>
		public virtual void _VtblGap7_482()
		{
			throw new NotSupportedException();
		}

		public bool WriteUnitID(ref short newUID)
		{
			UnitID = newUID;
			return true;
		}

		public void SetLED(short index, short state)
		{
			LedStates[index] = state;
		}

		public object Restart()
		{
			RestartCount++;
			return null;
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotSupportedException();
		}

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			if (riid != typeof(__xkeys).GUID)
			{
				// CONNECT_E_NOCONNECTION
				throw new COMException("No connection point for this interface", unchecked((int)0x80040200));
			}
			ppCP = this;
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = typeof(__xkeys).GUID;
		}

		public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++m_LastCookie;
			m_Sinks.Add(pdwCookie, (__xkeys)pUnkSink);
		}

		public void Unadvise(int dwCookie)
		{
			m_Sinks.Remove(dwCookie);
		}

		public void EnumConnections(out UCOMIEnumConnections ppEnum)
		{
			throw new NotSupportedException();
		}

		public event __xkeys_ButtonChangeEventHandler ButtonChange
		{
			add
			{
				m_EventProvider.ButtonChange += value;
			}
			remove
			{
				m_EventProvider.ButtonChange -= value;
			}
		}

		public event __xkeys_ShuttleChangeEventHandler ShuttleChange
		{
			add
			{
				m_EventProvider.ShuttleChange += value;
			}
			remove
			{
				m_EventProvider.ShuttleChange -= value;
			}
		}

		public event __xkeys_JogChangeEventHandler JogChange
		{
			add
			{
				m_EventProvider.JogChange += value;
			}
			remove
			{
				m_EventProvider.JogChange -= value;
			}
		}

		public event __xkeys_JoystickChangeEventHandler JoystickChange
		{
			add
			{
				m_EventProvider.JoystickChange += value;
			}
			remove
			{
				m_EventProvider.JoystickChange -= value;
			}
		}

		public event __xkeys_SwiperEventHandler Swiper
		{
			add
			{
				m_EventProvider.Swiper += value;
			}
			remove
			{
				m_EventProvider.Swiper -= value;
			}
		}

		public event __xkeys_SwiperErrorEventHandler SwiperError
		{
			add
			{
				m_EventProvider.SwiperError += value;
			}
			remove
			{
				m_EventProvider.SwiperError -= value;
			}
		}

		public event __xkeys_ProgSwitchChangeEventHandler ProgSwitchChange
		{
			add
			{
				m_EventProvider.ProgSwitchChange += value;
			}
			remove
			{
				m_EventProvider.ProgSwitchChange -= value;
			}
		}

		public event __xkeys_UnplugEventHandler Unplug
		{
			add
			{
				m_EventProvider.Unplug += value;
			}
			remove
			{
				m_EventProvider.Unplug -= value;
			}
		}
	}
}
