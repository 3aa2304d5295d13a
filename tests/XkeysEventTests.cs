using System.Collections.Generic;
using VelriLin;
using VelriLin.Stubs;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Handlers added through xkeys, connected by the event provider that the control's stand-in
	/// creates, while the stand-in plays the device.
	/// </summary>
	public class XkeysEventTests
	{
		private readonly XkeysControl control = new XkeysControl();

		private readonly List<string> received = new List<string>();

		[Fact]
		public void EachEventReachesItsOwnHandlersWithItsArguments()
		{
			// Handlers are added through the xkeys view, and Raise then calls the event on every
			// sink that the event provider connected.
			xkeys keys = control;
			keys.ButtonChange += (index, state) => received.Add("ButtonChange " + index + " " + state);
			keys.ButtonChange += (index, state) => received.Add("second ButtonChange " + index + " " + state);
			keys.ShuttleChange += segment => received.Add("ShuttleChange " + segment);
			keys.JogChange += (delta, value) => received.Add("JogChange " + delta + " " + value);
			keys.JoystickChange += (x, y, z) => received.Add("JoystickChange " + x + " " + y + " " + z);
			keys.Swiper += data => received.Add("Swiper " + data);
			keys.SwiperError += () => received.Add("SwiperError");
			keys.ProgSwitchChange += state => received.Add("ProgSwitchChange " + state);
			keys.Unplug += () => received.Add("Unplug");

			control.Raise(sink => sink.ButtonChange(3, 1));
			control.Raise(sink => sink.ShuttleChange(-4));
			control.Raise(sink => sink.JogChange(1, 12));
			control.Raise(sink => sink.JoystickChange(10, -20, 3));
			control.Raise(sink => sink.Swiper(";1234=56?"));
			control.Raise(sink => sink.SwiperError());
			control.Raise(sink => sink.ProgSwitchChange(1));
			control.Raise(sink => sink.Unplug());

			// The list order follows the Raise order, and two handlers on one event run in the
			// order they were added.
			Assert.Equal(new[] { "ButtonChange 3 1", "second ButtonChange 3 1", "ShuttleChange -4", "JogChange 1 12", "JoystickChange 10 -20 3", "Swiper ;1234=56?", "SwiperError", "ProgSwitchChange 1", "Unplug" }, received);
		}

		[Fact]
		public void RemovingOneHandlerStopsThatHandlerAlone()
		{
			xkeys keys = control;
			__xkeys_ButtonChangeEventHandler removed = (index, state) => received.Add("removed");
			// Removing a handler never added, here a new lambda that matches no delegate, changes
			// nothing and connects no sink.
			keys.Unplug -= () => received.Add("never added");
			keys.Unplug += () => received.Add("Unplug");
			keys.ButtonChange += (index, state) => received.Add("kept");
			keys.ButtonChange += removed;

			// Removal needs the same delegate instance that was added.
			keys.ButtonChange -= removed;
			keys.JogChange -= (delta, value) => received.Add("never added");
			control.Raise(sink => sink.ButtonChange(1, 1));
			control.Raise(sink => sink.Unplug());

			Assert.Equal(new[] { "kept", "Unplug" }, received);
			// Two sinks remain, for ButtonChange and Unplug: the other handler keeps ButtonChange
			// connected, and the JogChange removal added none.
			Assert.Equal(2, control.SinkCount);
		}

		[Fact]
		public void ReleasingTheControlUnadvisesEverySink()
		{
			xkeys keys = control;
			keys.ButtonChange += (index, state) => received.Add("ButtonChange");
			keys.Unplug += () => received.Add("Unplug");

			// Release unadvises every sink, so later Raise calls reach no handler.
			control.Release();
			control.Raise(sink => sink.ButtonChange(1, 1));
			control.Raise(sink => sink.Unplug());

			Assert.Equal(0, control.SinkCount);
			Assert.Empty(received);
		}
	}
}
