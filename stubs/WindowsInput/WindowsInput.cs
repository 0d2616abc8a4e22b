// Stand-in for the Windows keyboard simulator (WindowsInput, WindowsInput.Native): a key press is
// sent to the focused window; here there is none, so the key is printed.
using System;

namespace WindowsInput.Native
{
    public enum VirtualKeyCode
    {
        ESCAPE = 0x1B
    }
}

namespace WindowsInput
{
    using WindowsInput.Native;

    public class KeyboardSimulator
    {
        public KeyboardSimulator KeyPress(VirtualKeyCode keyCode)
        {
            Console.WriteLine($"[KeyPress] {keyCode}");
            return this;
        }
    }

    public class InputSimulator
    {
        public KeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
    }
}
