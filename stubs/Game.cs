// Stand-in for the game and the BepInEx loader: loads the plugin, then runs typed commands.
using System;
using System.Globalization;
using GodlyThrone;
using Photon.Pun;
using UnityEngine;

public class PlayerAvatar : MonoBehaviour { public static PlayerAvatar instance; void Awake() => instance = this; }

public static class Game
{
    public static GodlyThronePlugin Start()
    {
        MonoBehaviour.live.Clear();
        MonoBehaviour.coroutines.Clear();
        PhotonNetwork.InRoom = false;
        new GameObject("Player").AddComponent<PlayerAvatar>();
        Camera.main = new GameObject("Main Camera").AddComponent<Camera>();
        return new GameObject("BepInEx_Manager").AddComponent<GodlyThronePlugin>();
    }

    public static void Run(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        if (a.Length == 0) return;
        if (a[0] == "wait") for (int n = (int)Math.Round(F(1) * 60); n-- > 0;) MonoBehaviour.Frame();
        else if (a[0] == "room") { PhotonNetwork.InRoom = a[1] != "off"; PhotonNetwork.IsMasterClient = a[1] == "host"; }
        else if (a[0] == "pose")
        {
            PlayerAvatar.instance.transform.position = Camera.main.transform.position = new Vector3(F(1), F(2), F(3));
            PlayerAvatar.instance.transform.rotation = Quaternion.Euler(0, F(4), 0);
            Camera.main.transform.rotation = Quaternion.Euler(F(5), F(4), 0);
        }
        else if (Enum.TryParse(a[0], out KeyCode key)) { Input.down = key; MonoBehaviour.Frame(); Input.down = null; }
    }

    static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }
}
