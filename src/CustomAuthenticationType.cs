/// <summary>
/// Backed by byte. None uses 255, the top of the byte range, apart from the real types.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,

    None = 255, // workaround: use this to supress obviously wrong authentification name/parameter checks
}
