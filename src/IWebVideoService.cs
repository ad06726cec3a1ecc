/// <summary>
/// Video service of the web player, which streams every clip; ServiceLocator key.
/// </summary>
public interface IWebVideoService : INonMobileVideoService
{
}
