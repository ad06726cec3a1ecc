/// <summary>
/// Declares a gauge with headline, minimum, maximum and value labels plus a float current maximum.
/// </summary>
public interface IPotentialGui
{
    void SetHeadline(string value);
    void SetMinText(string value);
    void SetMaxText(string value);
    void SetCurrentMax(float value);
    void SetValueText(string value);
}
