// Stand-in for PUN classic's Photon.MonoBehaviour: a MonoBehaviour with a photonView shortcut.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView cachedPhotonView;

        /// <summary>The PhotonView on this GameObject (looked up once, again if it was destroyed or copied).</summary>
        public PhotonView photonView
        {
            get
            {
                if (cachedPhotonView == null || cachedPhotonView.gameObject != gameObject)
                {
                    cachedPhotonView = GetComponent<PhotonView>();
                }
                return cachedPhotonView;
            }
        }
    }
}
