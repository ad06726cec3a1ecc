/*
 * Sprite names for water injection start and stop and for production-rate states, held as static
 * strings.
 */
#pragma warning disable 169
public class SpriteString {
	public static string waterInjectionStart = "water_injection_begin_big";
	public static string waterInjectionStop = "water_injection_stop_big";
	public static string productionRateTaget = "production_rate_taget";
	public static string productionRateUnavailable = "production_rate_unavailable";
}
