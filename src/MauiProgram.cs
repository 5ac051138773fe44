using ControllerKeyMapper.Services;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Maui;
using Blazored.Modal;
namespace ControllerKeyMapper;

/// <summary>
/// A static class container to output the mapped appilcation./>
/// </summary>
public static class MauiProgram
{
    /// <summary>
    /// Sets the icons and page settings (builder.UseMauiCommunityToolkit()), building the application,
    /// and assigning it's services (builder.Services.<Type>). 
    /// </summary>
    /// <returns>A Maui Application</returns>
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
			});

		builder.Services.AddBlazoredModal();
        builder.Services.AddMauiBlazorWebView();

        #if DEBUG
        builder.Services.AddBlazorWebViewDeveloperTools();
		builder.Logging.AddDebug();
		#endif

        builder.Services.AddSingleton<IKeyMapService, KeyMapService>();
        builder.Services.AddSingleton<ISerialService, SerialService>();
        builder.Services.AddSingleton<IImageInteractionService, ImageInteractionService>();
        return builder.Build();
	}
}
