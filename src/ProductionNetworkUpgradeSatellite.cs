/*
 * Shares the activation of production platform satellites across Photon clients. ActivateSatellite
 * sends a buffered RPC to all clients, so players who join later receive it too. Each client then
 * enables satellite object 1, 2 or 3 on the ProductionUpgradeSatelite found in its children.
 */
using UnityEngine;

public class ProductionNetworkUpgradeSatellite : Photon.MonoBehaviour
{
    ProductionUpgradeSatelite upgrader;
    PhotonView photonView;

    string methodNameNetworkActivateSatellite;

    void Start()
    {
        upgrader = GetComponentInChildren<ProductionUpgradeSatelite>();
        photonView = GetComponent<PhotonView>();
        // Takes the RPC name from the method itself, so the string stays in step with the method's
        // name.
        methodNameNetworkActivateSatellite = ((System.Action<int>)NetworkActivateSatellite).Method.Name;
    }

    public void ActivateSatellite(int numSatellite)
    {
        photonView.RPC(methodNameNetworkActivateSatellite, PhotonTargets.AllBuffered, numSatellite);
    }

    [RPC]
    public void NetworkActivateSatellite(int numSatellite)
    {
        // After a reconnect the upgrader is looked up here if it is still unset, in case the RPC
        // runs before Start has filled it.
        if (ReconnectController.hasReconnected && upgrader == null)
        {
            upgrader = GetComponentInChildren<ProductionUpgradeSatelite>();
        }
        // Numbers other than 1 to 3 change nothing.
        switch (numSatellite)
        {
            case 1:
                upgrader.SatelitePrefab1.SetActive(true);
                break;
            case 2:
                upgrader.SatelitePrefab2.SetActive(true);
                break;
            case 3:
                upgrader.SatelitePrefab3.SetActive(true);
                break;
        }
    }
}
