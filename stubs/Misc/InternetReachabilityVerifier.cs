// Stand-in for the Internet Reachability Verifier asset: a singleton (created on demand, kept across
// scene loads) that checks the connection with a WWW request to verifyUrl (the front page of the request
// parameters' domain) and sets status to NetVerified when an answer comes, Mismatch when the answer lacks
// expectedData, Error otherwise (retried every retryInterval seconds).
using System.Collections;
using UnityEngine;

public class InternetReachabilityVerifier : SingletonInstantiatingMonoBehaviourSimple<InternetReachabilityVerifier>
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified,
    }

    /// <summary>Address asked to verify the connection: the front page at the request parameters' domain.</summary>
    public static string verifyUrl
    {
        get { return "http://" + RequestParameters.GetHostname() + "/"; }
    }
    /// <summary>Text the answer must contain; null accepts any answer.</summary>
    public static string expectedData;
    public static float retryInterval = 10f;

    public Status status = Status.Offline;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartCoroutine(Verify());
    }

    private IEnumerator Verify()
    {
        while (status != Status.NetVerified)
        {
            status = Status.PendingVerification;
            var www = new WWW(verifyUrl);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                status = Status.Error;
            }
            else if (expectedData != null && (www.text == null || !www.text.Contains(expectedData)))
            {
                status = Status.Mismatch;
            }
            else
            {
                status = Status.NetVerified;
            }
            if (status != Status.NetVerified)
            {
                yield return new WaitForSeconds(retryInterval);
            }
        }
    }
}
