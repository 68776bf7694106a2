// Stand-in for Photon.Pun: the room state, set by the `room` command.
namespace Photon.Pun;

public static class PhotonNetwork
{
    public static bool InRoom, IsMasterClient;
    public static void Destroy(UnityEngine.GameObject target) => UnityEngine.Object.Destroy(target);
}
