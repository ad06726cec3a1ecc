/// <summary>
/// Fixed game settings.
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// Quality thresholds, compared with DevicePerformance.level.
    /// </summary>
    public static class Qual
    {
        /// <summary>
        /// Downgrade quality: at this performance level or below, effects use their low-resolution
        /// versions (e.g. the line-of-sight texture).
        /// </summary>
        public const PerformanceLevel DQ = PerformanceLevel.Low;
    }
}
