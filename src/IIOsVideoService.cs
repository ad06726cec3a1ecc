/// <summary>
/// Video service of the iOS player; ServiceLocator key.
/// </summary>
public interface IIOsVideoService : IMobileVideoService
{
}
