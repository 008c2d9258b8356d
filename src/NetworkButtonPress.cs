/// <summary>
/// Bit flags for four directions, twelve buttons and Start; None is 0, so presses OR together.
/// </summary>
[System.Flags]
public enum NetworkButtonPress {
	None = 0,
	Forward = 1,
	Back = 2,
	Up = 4,
	Down = 8,
	Button1 = 16,
	Button2 = 32,
	Button3 = 64,
	Button4 = 128,
	Button5 = 256,
	Button6 = 512,
	Button7 = 1024,
	Button8 = 2048,
	Button9 = 4096,
	Button10 = 8192,
	Button11 = 16384,
	Button12 = 32768,
	Start = 65536
}
