/// <summary>
/// Click callback types, one passing a double, plus a three-level frequency scale.
/// </summary>
public delegate void ButtonClickedDelegate();
public delegate void ButtonClickedDelegateD(double val);

public enum EventFrequency{
	EventFrequencyLow, 
	EventFrequencyMedium, 
	EventFrequencyHigh
}
