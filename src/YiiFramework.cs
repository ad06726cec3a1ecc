/*
 * A persistent singleton that holds an API base address, which SetUrl can replace.
 */
using UnityEngine;

public class YiiFramework : InstantiatingSingletonMonoBehaviour<YiiFramework>
{
    private string API_URL = "http://203.0.113.10/api/v1/";

    public void SetUrl(string ApiUrl)
    {
        API_URL = ApiUrl;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
