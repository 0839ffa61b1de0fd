/*
 * Adds nothing to UNET's NetworkLobbyManager; all lobby behaviour is inherited.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LobbyController : NetworkLobbyManager
{
    
}
