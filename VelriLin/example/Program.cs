// The host's part: connects handlers to the control's eight events through xkeys, lets the
// control's stand-in play the device, sends the commands and releases the control.
using System;
using VelriLin.Stubs;

namespace VelriLin.Example
{
	internal static class Program
	{
		private static void Main()
		{
			XkeysControl control = new XkeysControl();
			// Events are added through the xkeys view of the control, the same object whose Raise
			// and SinkCount are used below.
			xkeys keys = control;
			// The two ButtonChange handlers are kept in variables so the first can be removed
			// later by the same delegate, since a new lambda would not match it.
			__xkeys_ButtonChangeEventHandler first = (index, state) => Console.WriteLine("ButtonChange (first handler): index {0}, state {1}", index, state);
			__xkeys_ButtonChangeEventHandler second = (index, state) => Console.WriteLine("ButtonChange (second handler): index {0}, state {1}", index, state);
			keys.ButtonChange += first;
			keys.ButtonChange += second;
			keys.ShuttleChange += segment => Console.WriteLine("ShuttleChange: segment {0}", segment);
			keys.JogChange += (delta, value) => Console.WriteLine("JogChange: delta {0}, value {1}", delta, value);
			keys.JoystickChange += (x, y, z) => Console.WriteLine("JoystickChange: x {0}, y {1}, z {2}", x, y, z);
			keys.Swiper += data => Console.WriteLine("Swiper: {0}", data);
			keys.SwiperError += () => Console.WriteLine("SwiperError");
			keys.ProgSwitchChange += state => Console.WriteLine("ProgSwitchChange: state {0}", state);
			keys.Unplug += () => Console.WriteLine("Unplug");
			Console.WriteLine("Sinks connected: {0}", control.SinkCount);

			// Raise plays the device: it calls the given event on every connected sink, and both
			// ButtonChange handlers run, in the order they were added.
			control.Raise(sink => sink.ButtonChange(3, 1));
			control.Raise(sink => sink.ButtonChange(3, 0));
			control.Raise(sink => sink.ShuttleChange(-4));
			control.Raise(sink => sink.JogChange(1, 12));
			control.Raise(sink => sink.JoystickChange(10, -20, 3));
			control.Raise(sink => sink.Swiper(";1234567890123456=2512?"));
			control.Raise(sink => sink.SwiperError());
			control.Raise(sink => sink.ProgSwitchChange(1));
			control.Raise(sink => sink.Unplug());

			// Removing one of two ButtonChange handlers leaves that event connected, so the second
			// handler still prints for button 7.
			keys.ButtonChange -= first;
			Console.WriteLine("First ButtonChange handler removed, sinks connected: {0}", control.SinkCount);
			control.Raise(sink => sink.ButtonChange(7, 1));

			// WriteUnitID takes its argument by ref, so the value must sit in a local variable.
			short unitID = 42;
			Console.WriteLine("WriteUnitID: {0}", keys.WriteUnitID(ref unitID));
			keys.SetLED(0, 1);
			keys.SetLED(1, 2);
			keys.Restart();
			Console.WriteLine("Control kept: unit ID {0}, LED 0 state {1}, LED 1 state {2}, restarts {3}", control.UnitID, control.LedStates[0], control.LedStates[1], control.RestartCount);

			// Release unadvises every sink, so the count printed next is zero and any later Raise
			// call reaches no handler.
			control.Release();
			Console.WriteLine("Control released, sinks connected: {0}", control.SinkCount);
		}
	}
}
