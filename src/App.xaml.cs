/*
 * Creates the application with MainPage as its root page and opens its window at a fixed height of
 * 850 units.
 */
namespace ControllerKeyMapper;

public partial class App : Application
{
	public App()
	{
		InitializeComponent();

		MainPage = new MainPage();
	}

    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = base.CreateWindow(activationState);
        window.Height = 850;

        return window;
    }
}
