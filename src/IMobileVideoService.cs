/// <summary>
/// Video service of the handheld players (Android, iOS); ServiceLocator key.
/// </summary>
public interface IMobileVideoService : IVideoService
{
}
