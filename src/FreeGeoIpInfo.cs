/*
 * Field-only record of IP geolocation data, with public snake_case fields that a name-matching
 * JSON deserializer can fill.
 */
using UnityEngine;

public class FreeGeoIpInfo
{
    public string ip;
    public string country_code;
    public string country_name;
    public string region_code;
    public string region_name;
    public string city;
    public string zip_code;
    public string time_zone;
    public float latitude;
    public float longitude;
    public int metro_code;
}
