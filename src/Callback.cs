/// <summary>
/// A plain notification with no arguments (the HUD's cycle buttons).
/// </summary>
public delegate void Callback();

/// <summary>
/// A notification carrying one number, e.g. a calculated pipe price.
/// </summary>
public delegate void FloatCallback(float value);
