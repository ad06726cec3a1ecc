/// <summary>
/// Video service of the editor and the desktop players; ServiceLocator key.
/// </summary>
public interface INonMobileVideoService : IVideoService
{
}
