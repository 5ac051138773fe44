namespace ControllerKeyMapper;

/// <summary>
/// The board's buttons. Each value, as a string, is that button's key in the board's key map.
/// </summary>
public enum DeviceButton
{
	LBottom,
	RBottom,
	TopRight1,
	TopRight2,
	TopLeft1,
	TopLeft2,
	RADown,
	RALeft,
	RAUp,
	RARight,
	RAClick,
	NumPad9,
	NumPad8,
	NumPad6,
	NumPad7,
	NumPad5,
	NumPad3,
	NumPad4,
	NumPad2,
	NumPad1,
	MenuRight1,
	MenuRight2,
	LADown,
	LALeft,
	LAUp,
	LARight,
	LAClick,
	Left_Action,
	Up_Action,
	Right_Action,
	Down_Action,
	MenuLeft1,
	MenuLeft2,
}
