/*
 * Links a UNET player object to the PlayerManager on the same GameObject. OnStartLocalPlayer,
 * which UNET calls for the local player, caches that component and marks it local. On Start, only
 * the local player is moved to (0, 1, 0).
 */
using UnityEngine;
using UnityEngine.Networking;

public class OnlinePlayerManager : NetworkBehaviour
{
    public PlayerManager plManager;

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        // plManager is assigned only here. On non-local instances it keeps whatever the Inspector
        // gave it.
        plManager = GetComponent<PlayerManager>();
        plManager.local = isLocalPlayer;
    }

    void Start()
    {
        if(isLocalPlayer)
        {
            transform.position = new Vector3(0, 1, 0);
        }
    }
}
