/*
 * Holds a settable width and height pair, both doubles that default to zero.
 */
namespace ControllerKeyMapper;

public class ElementDimension
{
    public double Width { get; set; }
    public double Height { get; set; }
}
