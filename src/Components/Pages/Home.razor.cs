using ControllerKeyMapper.Components.Layout;
using ControllerKeyMapper.Components.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Text;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Storage;

namespace ControllerKeyMapper.Components.Pages;

public partial class Home : ComponentBase
{
	/// <summary>
	/// SerialService exchanges data with the controller over a serial port (finding it, reading and
	/// sending maps, resetting). KeyMapService holds the map the page works with.
	/// </summary>
	[Inject]
    private ISerialService SerialService { get; set; }

    [Inject]
    private IKeyMapService KeyMapService { get; set; }

    /// <summary>
    /// The port that every send, reset and read uses; it stays empty until a scan or
    /// SetMappingAccordingToPort sets it.
    /// </summary>
    private string CurrentPort = "";
    /// <summary>
    /// StartLoading clears this before each serial operation, so only the latest error is shown.
    /// </summary>
    private string ErrorMessage = "";
	private bool IsLoading;

	/// <summary>
	/// Sends the current map to the controller, then reads it back so the page shows what the
	/// device holds. If the send fails, the error stays set and the read-back is skipped.
	/// </summary>
	public async Task SendAndCheck()
	{ 
		StartLoading();
		try
		{
			// The serial call runs on a thread-pool thread so the UI is not held while it waits.
			await Task.Run(async () =>
			{
				await SerialService.SerializeAndTransmitNewMaps(CurrentPort, KeyMapService.KeyMapForController);
			});
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
			IsLoading = false;
			StateHasChanged();
			return;
		}
        // Loading is cleared here because SetMappingAccordingToPort starts its own loading cycle.
        IsLoading = false;
		StateHasChanged();

		await SetMappingAccordingToPort(CurrentPort);
	}

    protected override async Task OnInitializedAsync()
    {
		// The port is found and its map loaded before the page first renders.
		await ScanForLeonardo();
        await base.OnInitializedAsync();
    }

    public async Task ScanForLeonardo() 
	{
		
		try
		{
			// If finding the port throws, the error is shown and no mapping is requested.
			CurrentPort = SerialService.FindLeonardoComPort();
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
			StateHasChanged();
			return;
		}
		Thread.Sleep(500);
		await SetMappingAccordingToPort(CurrentPort);
		StateHasChanged();
	}

	/// <summary>
	/// Asks the controller on the given port for its mapping and passes the raw reply to
	/// LoadKeyMap. A reply it rejects is shown in a toast. Request errors go to ErrorMessage, and
	/// loading is cleared either way.
	/// </summary>
	public async Task SetMappingAccordingToPort(string portName)
	{
		CurrentPort = portName;
        StartLoading();
        try
        {
            await Task.Run(async () =>
            {
                var controllerResponse = await SerialService.RequestMapping(portName);
				if (!KeyMapService.LoadKeyMap(controllerResponse)) 
				{
                    await Toast.Make($"Could not load map from Game Controller. This is what we received: {controllerResponse}", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
				}
            });
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
        }
        IsLoading = false;
        StateHasChanged();
    }

	/// <summary>
	/// Resets the controller, then reloads its map from the same port, with the same error path as
	/// SendAndCheck.
	/// </summary>
	private async void SendResetCommand(MouseEventArgs e) 
	{
		StartLoading();
		try
		{
			await Task.Run(async () =>
			{
				await SerialService.RequestReset(CurrentPort);
			});
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
			IsLoading = false;
			StateHasChanged();
			return;
		}
		IsLoading = false;
		StateHasChanged();

		await SetMappingAccordingToPort(CurrentPort);
	}

	/// <summary>
	/// Renders at once so the indicator appears before the serial call starts.
	/// </summary>
	private void StartLoading() 
	{
		IsLoading = true;
		ErrorMessage = "";
		StateHasChanged();
	}

	private async Task ExportMap(MouseEventArgs e) 
	{
		var json = KeyMapService.GetSerializedKeyMap();
		// Encoding.Default is UTF-8 on .NET Core and later.
		using (var stream = new MemoryStream(Encoding.Default.GetBytes(json)))
		{
			// The save dialog reports success with the chosen path, or failure with an exception,
			// and both are toasted.
			var fileSaverResult = await FileSaver.Default.SaveAsync("mapExport.tormera", stream, new CancellationToken());
			if (fileSaverResult.IsSuccessful)
			{
				await Toast.Make($"The file was saved successfully to location: {fileSaverResult.FilePath}", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
			}
			else
			{
				await Toast.Make($"The file was not saved successfully with error: {fileSaverResult.Exception.Message}", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
			}
		}
	}

	private async Task ImportMap(MouseEventArgs e) 
	{
        // A null result means the picker was cancelled, so nothing changes.
        var fileResult = await FilePicker.Default.PickAsync();
		if (fileResult is null) 
		{
			return;
		}
        using (Stream fileStream = await fileResult.OpenReadAsync())
		using (StreamReader reader = new StreamReader(fileStream))
		{
            string textContent = reader.ReadToEnd();

			if (KeyMapService.LoadKeyMap(textContent)) 
			{
				await Toast.Make($"Successfully loaded map from file!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
				// The page re-renders only after a successful load; a failed load just shows a
				// toast.
				StateHasChanged();
				return;
			} 
			await Toast.Make($"We were not able to load the mapping from the file successfully. Please check your file", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            
        }
    }
}
