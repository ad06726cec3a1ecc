/// <summary>
/// Marks a service that ServiceLocator builds and hands out by its interface type.
/// </summary>
public interface IQFOService
{
}
