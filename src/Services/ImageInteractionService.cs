namespace ControllerKeyMapper.Services;

/// <summary>
/// Registered by MauiProgram and injected into GameControllerImage; nothing calls a member yet.
/// </summary>
public interface IImageInteractionService
{
}

public class ImageInteractionService : IImageInteractionService
{
}
