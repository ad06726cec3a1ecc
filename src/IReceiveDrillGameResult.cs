/// <summary>
/// Declares a settable drill-minigame result and amount of money spent, both floats.
/// </summary>
public interface IReceiveDrillGameResult
{ 
    float DrillGameResult { get; set; }
    float MoneySpent { get; set; }
}
