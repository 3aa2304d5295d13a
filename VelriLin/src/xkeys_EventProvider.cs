/*
 * Bridges the control's COM connection-point events to managed delegates. Adding a handler to any
 * event of __xkeys_Event makes __xkeys_EventProvider look up the connection point for the __xkeys
 * source interface if it has none yet. It then creates a fresh __xkeys_SinkHelper holding just
 * that one delegate, Advises it and keeps the returned cookie. The control calls every advised
 * sink for every event, and each sink forwards only the event whose delegate it holds. Removing a
 * handler Unadvises its sink, and removing the last sink of any event releases the connection
 * point so the next add starts over. All adds, removes and Cleanup lock on the provider instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;

namespace VelriLin
{
	//
	// Summary:
	//     Wrapped event provider class that allows multiple listeners per source.
	internal sealed class __xkeys_EventProvider : __xkeys_Event, IDisposable
	{
		/// <summary>
		/// Set by the constructor and read only by Init to find the connection point.
		/// </summary>
		private UCOMIConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// One entry per successful add, across all eight events, in the order added; null before
		/// the first add and again after the last sink is removed.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Null means not connected: every add checks it and calls Init first, and the remove that
		/// drops the last sink sets it back to null.
		/// </summary>
		private UCOMIConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Asks the container for the connection point whose interface id is the GUID of __xkeys,
		/// then starts an empty sink list. Callers hold the lock and call it only when
		/// m_ConnectionPoint is null; if FindConnectionPoint throws, the exception leaves the add
		/// and the list is not created.
		/// </summary>
		private void Init()
		{
			Guid interfaceId = typeof(__xkeys).GUID;
			m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out m_ConnectionPoint);
			m_aEventSinkHelpers = new ArrayList();
		}

		public event __xkeys_UnplugEventHandler Unplug
		{
			//
			// Summary:
			//     Creates new unplug event handler
			add
			{
				// Locks the provider so concurrent adds, removes and Cleanup cannot interleave
				// list changes with Advise and Unadvise calls.
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					// Every add makes its own sink, even when the same delegate is added twice, so
					// each addition is advised separately and needs its own remove.
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					// Advise runs before the delegate is stored, and if it throws nothing is added
					// to the list. An event arriving between Advise and the assignment finds a
					// null delegate and is ignored.
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					// The cookie stays on the sink because Unadvise needs it to disconnect exactly
					// this sink and no other.
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_UnplugDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes unplug event handler
			remove
			{
				Monitor.Enter(this);
				try
				{
					// A null list means nothing is advised, either because nothing was ever added
					// or because the last sink was already removed, so count is 0 and the remove
					// does nothing.
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						// Linear scan for the first sink whose Unplug delegate equals value; a
						// delegate that was never added leaves the loop once index reaches count,
						// with nothing changed.
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							// Sinks created for other events hold a null Unplug delegate, and the
							// null check skips them.
							if (sinkHelper.m_UnplugDelegate != null && sinkHelper.m_UnplugDelegate.Equals(value))
							{
								// count was read before RemoveAt, so count > 1 below means other
								// sinks, for this event or any other, are still advised.
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Example: with sinks for ButtonChange and Unplug, count is 2 here
								// and the connection stays open; a later ButtonChange remove reads
								// count 1 and tears it down.
								if (count > 1)
								{
									break;
								}
								// The last sink is gone, so the connection point is released and
								// both fields are nulled; the next add of any event calls Init
								// again.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add and remove steps as Unplug, keyed on m_ProgSwitchChangeDelegate; only the
		/// delegate field set and compared differs.
		/// </summary>
		public event __xkeys_ProgSwitchChangeEventHandler ProgSwitchChange
		{
			//
			// Summary:
			//     Creates new program switch change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_ProgSwitchChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes program switch change event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							// Delegate Equals compares target, method and invocation list, so the
							// remove must pass a delegate built from the same method and target
							// that was added.
							if (sinkHelper.m_ProgSwitchChangeDelegate != null && sinkHelper.m_ProgSwitchChangeDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_SwiperErrorDelegate; the teardown check still counts sinks of
		/// every event, not just SwiperError ones.
		/// </summary>
		public event __xkeys_SwiperErrorEventHandler SwiperError
		{
			//
			// Summary:
			//     Creates new swiper error change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SwiperErrorDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes swiper error event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_SwiperErrorDelegate != null && sinkHelper.m_SwiperErrorDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_SwiperDelegate. Removing a Swiper handler can release the
		/// shared connection point only when it is the single remaining sink.
		/// </summary>
		public event __xkeys_SwiperEventHandler Swiper
		{
			//
			// Summary:
			//     Creates new swiper change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SwiperDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes swiper event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_SwiperDelegate != null && sinkHelper.m_SwiperDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_JoystickChangeDelegate; if the same handler was added twice,
		/// each remove unadvises one of its two sinks, starting with the earliest in the list.
		/// </summary>
		public event __xkeys_JoystickChangeEventHandler JoystickChange
		{
			//
			// Summary:
			//     Creates new joystick change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_JoystickChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes joystick change event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_JoystickChangeDelegate != null && sinkHelper.m_JoystickChangeDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_JogChangeDelegate.
		/// </summary>
		public event __xkeys_JogChangeEventHandler JogChange
		{
			//
			// Summary:
			//     Creates new jog change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_JogChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes jog change event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_JogChangeDelegate != null && sinkHelper.m_JogChangeDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_ShuttleChangeDelegate.
		/// </summary>
		public event __xkeys_ShuttleChangeEventHandler ShuttleChange
		{
			//
			// Summary:
			//     Creates new shuttle change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_ShuttleChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes shuttle change event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_ShuttleChangeDelegate != null && sinkHelper.m_ShuttleChangeDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same pattern, keyed on m_ButtonChangeDelegate; each button handler costs one advised
		/// sink, and each sink receives every event the control fires.
		/// </summary>
		public event __xkeys_ButtonChangeEventHandler ButtonChange
		{
			//
			// Summary:
			//     Creates new button change event handler.
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					__xkeys_SinkHelper sinkHelper = new __xkeys_SinkHelper();
					int cookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_ButtonChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			//
			// Summary:
			//     Removes button change event handler.
			remove
			{
				Monitor.Enter(this);
				try
				{
					int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
					int index = 0;
					if (0 < count)
					{
						while (true)
						{
							__xkeys_SinkHelper sinkHelper = (__xkeys_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_ButtonChangeDelegate != null && sinkHelper.m_ButtonChangeDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
								break;
							}
							index++;
							if (index >= count)
							{
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Receives the COM object whose events are wanted; the cast queries it for the
		/// connection-point container interface and throws if the object does not provide it.
		/// </summary>
		public __xkeys_EventProvider(object container)
		{
			m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
		}

		//
		// Summary:
		//     Unadvises every sink still connected and releases the connection point.
		~__xkeys_EventProvider()
		{
			// Runs on the finalizer thread only if Dispose was never called.
			Cleanup();
		}

		/// <summary>
		/// Unadvises every sink still in the list by its cookie, then releases the connection
		/// point. Any exception is swallowed, so a failure here cannot escape from Dispose or from
		/// the finalizer.
		/// </summary>
		private void Cleanup()
		{
			Monitor.Enter(this);
			try
			{
				// A null connection point means no sink is advised, so there is nothing to undo.
				if (m_ConnectionPoint != null)
				{
					foreach (__xkeys_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		//
		// Summary:
		//     Disposes and suppresses finalizers.
		public void Dispose()
		{
			// Cleanup runs first and SuppressFinalize follows, so the finalizer does not repeat
			// the Unadvise calls.
			Cleanup();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink object the control calls through the __xkeys dispatch interface;
	/// ClassInterfaceType.None exposes only that interface. After Advise, the provider sets the
	/// cookie and exactly one of the delegate fields.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class __xkeys_SinkHelper : __xkeys
	{
		public __xkeys_UnplugEventHandler m_UnplugDelegate;

		public __xkeys_ProgSwitchChangeEventHandler m_ProgSwitchChangeDelegate;

		public __xkeys_SwiperErrorEventHandler m_SwiperErrorDelegate;

		public __xkeys_SwiperEventHandler m_SwiperDelegate;

		public __xkeys_JoystickChangeEventHandler m_JoystickChangeDelegate;

		public __xkeys_JogChangeEventHandler m_JogChangeDelegate;

		public __xkeys_ShuttleChangeEventHandler m_ShuttleChangeDelegate;

		public __xkeys_ButtonChangeEventHandler m_ButtonChangeDelegate;

		/// <summary>
		/// Cookie returned by Advise, later passed to Unadvise; zero until the provider stores it.
		/// </summary>
		public int m_dwCookie;

		//
		// Summary:
		//     Event that is fired when a X-KEYS interface is unplugged
		public void Unplug()
		{
			// Every advised sink receives every event, so this null check is what makes a sink
			// ignore events it was not created for.
			if (m_UnplugDelegate != null)
			{
				m_UnplugDelegate();
			}
		}

		//
		// Summary:
		//     Event that is fired when the X-keys programmable switch changes state
		//
		// Parameters:
		//   state:
		//     Switch state
		public void ProgSwitchChange(short state)
		{
			// A sink made for another event has a null delegate here, so the call returns without
			// doing anything.
			if (m_ProgSwitchChangeDelegate != null)
			{
				m_ProgSwitchChangeDelegate(state);
			}
		}

		//
		// Summary:
		//     Event that is fired when a card swipe has an error
		public void SwiperError()
		{
			if (m_SwiperErrorDelegate != null)
			{
				m_SwiperErrorDelegate();
			}
		}

		//
		// Summary:
		//     Event that is fired when a card swiper receives card swipe data and the data
		//     arrives as BSTR.
		//
		// Parameters:
		//   data:
		//     Card swipe data.
		public void Swiper(string data)
		{
			if (m_SwiperDelegate != null)
			{
				m_SwiperDelegate(data);
			}
		}

		//
		// Summary:
		//     Event that is fired when the X-keys joystick value changes state
		//
		// Parameters:
		//   x:
		//     Horizontal value
		//
		//   y:
		//     Vertical value
		//
		//   z:
		//     Twist value
		public void JoystickChange(short x, short y, short z)
		{
			if (m_JoystickChangeDelegate != null)
			{
				m_JoystickChangeDelegate(x, y, z);
			}
		}

		//
		// Summary:
		//     Event that is fired when an X-keys jog dial value changes state
		public void JogChange(short delta, short value)
		{
			if (m_JogChangeDelegate != null)
			{
				m_JogChangeDelegate(delta, value);
			}
		}

		//
		// Summary:
		//     Event that is fired when an X-keys shuttle value changes state
		//
		// Parameters:
		//   segment:
		//     Shuttle value
		public void ShuttleChange(short segment)
		{
			if (m_ShuttleChangeDelegate != null)
			{
				m_ShuttleChangeDelegate(segment);
			}
		}

		//
		// Summary:
		//     Event that is fired when an X-keys button state (Button index and its state)
		//     is changed.
		//
		// Parameters:
		//   index:
		//     Button index
		//
		//   state:
		//     Button state
		public void ButtonChange(short index, short state)
		{
			// The index and state values are passed through unchanged, exactly as the control sent
			// them.
			if (m_ButtonChangeDelegate != null)
			{
				m_ButtonChangeDelegate(index, state);
			}
		}

		// Summary:
		//     Constructor
		internal __xkeys_SinkHelper()
		{
			// A new sink has no delegate and a zero cookie. The constructor is internal, so only
			// code in this assembly creates sinks.
			m_dwCookie = 0;
			m_UnplugDelegate = null;
			m_ProgSwitchChangeDelegate = null;
			m_SwiperErrorDelegate = null;
			m_SwiperDelegate = null;
			m_JoystickChangeDelegate = null;
			m_JogChangeDelegate = null;
			m_ShuttleChangeDelegate = null;
			m_ButtonChangeDelegate = null;
		}
	}
}
