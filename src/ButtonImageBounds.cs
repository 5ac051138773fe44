/*
 * Holds one controller button's placement on the picture as top, left, width and height numbers,
 * plus its tooltip text and whether it is drawn as a circle.
 */
namespace ControllerKeyMapper;

public class ButtonImageBounds
{
	public required double TopPercentage { get; set; }
	public required double HeightPercentage { get; set; }
	public required double WidthPercentage { get; set; }
	public required double LeftPercentage { get; set; }

	public required string Tooltip { get; set; }

	public required bool IsCircle { get; set; }
}
