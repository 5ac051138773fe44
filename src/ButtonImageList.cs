/*
 * Supplies the table that places each clickable controller button over the controller picture,
 * keyed by the button's DeviceButton value written as an integer string. Each entry is a
 * ButtonImageBounds whose top and left are fractions between 0 and 1, while width and height are
 * larger whole numbers from 3 to 10, so the two pairs are on different scales. The bottom buttons
 * and the bumpers of both sides come first, then the right stick, number pad and right menu
 * buttons, and after the "Left Buttons" marker the left stick, the four WASD-style direction
 * buttons and the left menu buttons.
 */
namespace ControllerKeyMapper;

/// <summary>
/// Has no state of its own, and callers reach the positions only through Buttons. The coordinates
/// follow mirrored patterns, so moving one button usually means moving its partners too: each stick
/// is a cross of five entries spaced 0.05 apart. For example, the right stick has Up at top 0.51,
/// Click at 0.56 and Down at 0.61, and across it has Left at 0.59, Click at 0.64 and Right at 0.69;
/// the left stick repeats this at left 0.23, 0.28 and 0.33. The bumpers sit at top 0 and 0.05 on
/// both sides.
/// </summary>
public static class ButtonImageList
{
	/// <summary>
	/// Because the property has an expression body, every read builds and fills a fresh dictionary.
	/// Changes a caller makes to the returned instance are lost on the next read, and repeated
	/// reads allocate anew. The collection initializer calls Add, so two entries that resolve to
	/// the same enum integer would throw ArgumentException on each read rather than at compile
	/// time. To look up a button, convert its enum value the same way, for example
	/// ((int)DeviceButton.NumPad5).ToString().
	/// </summary>
	public static Dictionary<string, ButtonImageBounds> Buttons => new()
	{
		{ ((int)DeviceButton.LBottom).ToString(), new() { TopPercentage = 0.71, LeftPercentage = 0.2, WidthPercentage = 10, HeightPercentage = 10, Tooltip = "Left Bottom Button", IsCircle = false } },
		{ ((int)DeviceButton.RBottom).ToString(), new() { TopPercentage = 0.71, LeftPercentage = 0.72, WidthPercentage = 10, HeightPercentage = 10, Tooltip = "Right Bottom Button", IsCircle = false } },
		{ ((int)DeviceButton.TopRight1).ToString(), new() { TopPercentage = 0, LeftPercentage = 0.76, WidthPercentage = 8, HeightPercentage = 5, Tooltip = "Top Right Bumper 1", IsCircle = false } },
		{ ((int)DeviceButton.TopRight2).ToString(), new() { TopPercentage = 0.05, LeftPercentage = 0.76, WidthPercentage = 8, HeightPercentage = 5, Tooltip = "Top Right Bumper 2", IsCircle = false } },
		{ ((int)DeviceButton.TopLeft1).ToString(), new() { TopPercentage = 0, LeftPercentage = 0.18, WidthPercentage = 8, HeightPercentage = 5, Tooltip = "Top Left Bumper 1", IsCircle = false } },
		{ ((int)DeviceButton.TopLeft2).ToString(), new() { TopPercentage = 0.05, LeftPercentage = 0.18, WidthPercentage = 8, HeightPercentage = 5, Tooltip = "Top Left Bumper 2", IsCircle = false } },
		{ ((int)DeviceButton.RADown).ToString(), new() { TopPercentage = 0.61, LeftPercentage = 0.64, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Right Stick - Down Button", IsCircle = false } },
		{ ((int)DeviceButton.RALeft).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.59, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Right Stick - Left Button", IsCircle = false } },
		{ ((int)DeviceButton.RAUp).ToString(), new() { TopPercentage = 0.51, LeftPercentage = 0.64, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Right Stick - Up Button", IsCircle = false } },
		{ ((int)DeviceButton.RARight).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.69, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Right Stick - Right Button", IsCircle = false } },
		{ ((int)DeviceButton.RAClick).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.64, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Right Stick - Center Button", IsCircle = true } },
		{ ((int)DeviceButton.NumPad9).ToString(), new() { TopPercentage = 0.18, LeftPercentage = 0.75, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 9", IsCircle = true } },
		{ ((int)DeviceButton.NumPad8).ToString(), new() { TopPercentage = 0.23, LeftPercentage = 0.73, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 8", IsCircle = true } },
		{ ((int)DeviceButton.NumPad6).ToString(), new() { TopPercentage = 0.23, LeftPercentage = 0.77, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 6", IsCircle = true } },
		{ ((int)DeviceButton.NumPad7).ToString(), new() { TopPercentage = 0.28, LeftPercentage = 0.71, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 7", IsCircle = true } },
		{ ((int)DeviceButton.NumPad5).ToString(), new() { TopPercentage = 0.28, LeftPercentage = 0.75, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 5", IsCircle = true } },
		{ ((int)DeviceButton.NumPad3).ToString(), new() { TopPercentage = 0.28, LeftPercentage = 0.79, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 3", IsCircle = true } },
		{ ((int)DeviceButton.NumPad4).ToString(), new() { TopPercentage = 0.33, LeftPercentage = 0.73, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 4", IsCircle = true } },
		{ ((int)DeviceButton.NumPad2).ToString(), new() { TopPercentage = 0.33, LeftPercentage = 0.77, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 2", IsCircle = true } },
		{ ((int)DeviceButton.NumPad1).ToString(), new() { TopPercentage = 0.38, LeftPercentage = 0.75, WidthPercentage = 3, HeightPercentage = 4, Tooltip = "Num Pad 1", IsCircle = true } },
		{ ((int)DeviceButton.MenuRight1).ToString(), new() { TopPercentage = 0.19, LeftPercentage = 0.69, WidthPercentage = 3, HeightPercentage = 6, Tooltip = "Menu Right 1", IsCircle = true } },
		{ ((int)DeviceButton.MenuRight2).ToString(), new() { TopPercentage = 0.22, LeftPercentage = 0.66, WidthPercentage = 3, HeightPercentage = 6, Tooltip = "Menu Right 2", IsCircle = true } },
		// Left Buttons
		{ ((int)DeviceButton.LADown).ToString(), new() { TopPercentage = 0.61, LeftPercentage = 0.28, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Left Stick - Down", IsCircle = false } },
		{ ((int)DeviceButton.LALeft).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.23, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Left Stick - Left", IsCircle = false } },
		{ ((int)DeviceButton.LAUp).ToString(), new() { TopPercentage = 0.51, LeftPercentage = 0.28, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Left Stick - Up", IsCircle = false } },
		{ ((int)DeviceButton.LARight).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.33, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Left Stick - Right", IsCircle = false } },
		{ ((int)DeviceButton.LAClick).ToString(), new() { TopPercentage = 0.56, LeftPercentage = 0.28, WidthPercentage = 5, HeightPercentage = 5, Tooltip = "Left Stick - Center", IsCircle = true } },
		{ ((int)DeviceButton.Left_Action).ToString(), new() { TopPercentage = 0.25, LeftPercentage = 0.15, WidthPercentage = 6, HeightPercentage = 5, Tooltip = "Left WASD", IsCircle = false } },
		{ ((int)DeviceButton.Up_Action).ToString(), new() { TopPercentage = 0.17, LeftPercentage = 0.205, WidthPercentage = 4, HeightPercentage = 7, Tooltip = "Top WASD", IsCircle = false } },
		{ ((int)DeviceButton.Right_Action).ToString(), new() { TopPercentage = 0.25, LeftPercentage = 0.24, WidthPercentage = 6, HeightPercentage = 5, Tooltip = "Right WASD", IsCircle = false } },
		{ ((int)DeviceButton.Down_Action).ToString(), new() { TopPercentage = 0.31, LeftPercentage = 0.205, WidthPercentage = 4, HeightPercentage = 7, Tooltip = "Bottom WASD", IsCircle = false } },
		{ ((int)DeviceButton.MenuLeft1).ToString(), new() { TopPercentage = 0.19, LeftPercentage = 0.35, WidthPercentage = 3, HeightPercentage = 6, Tooltip = "Menu Left 1", IsCircle = true } },
		{ ((int)DeviceButton.MenuLeft2).ToString(), new() { TopPercentage = 0.22, LeftPercentage = 0.38, WidthPercentage = 3, HeightPercentage = 6, Tooltip = "Menu Left 2", IsCircle = true } },
	};
}
