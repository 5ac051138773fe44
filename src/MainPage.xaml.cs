/*
 * Code-behind for the main MAUI page; its constructor loads the page's markup.
 */
namespace ControllerKeyMapper;

public partial class MainPage : ContentPage
{

	public MainPage()
	{
		InitializeComponent();
	}
}
