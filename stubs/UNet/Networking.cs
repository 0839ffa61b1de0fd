// Stand-in for UNet (UnityEngine.Networking): plain bases, no server; the host sets isLocalPlayer and calls OnStartLocalPlayer.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; set; }

        public virtual void OnStartLocalPlayer()
        {
        }
    }

    public class NetworkManager : MonoBehaviour
    {
    }

    public class NetworkLobbyManager : NetworkManager
    {
    }
}
