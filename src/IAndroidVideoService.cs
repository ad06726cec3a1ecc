/// <summary>
/// Video service of the Android player; ServiceLocator key.
/// </summary>
public interface IAndroidVideoService : IMobileVideoService
{
}
