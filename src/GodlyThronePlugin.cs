/*
 * Loads a throne prefab from an asset bundle in the plugin folder at startup and registers it with
 * REPOLib's network prefab list. Each press of a configurable key then toggles the throne. A press
 * with no throne spawns one three units ahead of the camera, facing back toward the player, and
 * stores it in spawnedThrone. The next press destroys that instance and clears the field, but
 * inside a Photon room only the master client may do this. A coroutine logs the throne's position
 * one second after it spawns.
 */
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using REPOLib.Modules;
using System.Collections;

namespace GodlyThrone
{
    [BepInPlugin("com.godlythrone.mod", "Godly Throne", "1.0.0")]
    public class GodlyThronePlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Null means the next key press spawns a throne, and non-null means it removes one.
        /// </summary>
        private GameObject spawnedThrone;
        private ConfigEntry<KeyCode> summonKey;
        private GameObject thronePrefab;

        private void Awake()
        {
            // Update reads Value on every frame instead of caching the key.
            summonKey = Config.Bind(
                "General",
                "SummonKey",
                KeyCode.L,
                "Key used to summon the throne."
            );

            Logger.LogInfo("Godly Throne plugin loaded!");

            // Get the bundle path from the plugin folder
            string bundlePath = Path.Combine(Paths.PluginPath, "GodlyThrone", "GodlyThrone.bundle");
            AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);

            if (bundle == null)
            {
                Logger.LogError("Godly Throne bundle failed to load!");
                return;
            }

            Logger.LogInfo("Godly Throne bundle loaded successfully");

            

            // Unity reports bundle asset paths in lowercase, and this log shows the exact strings
            // that the LoadAsset path below must match.
            string[] assetNames = bundle.GetAllAssetNames();
            foreach (string name in assetNames)
            {
                Logger.LogInfo("GodlyThrone bundle asset: " + name);
            }

            thronePrefab = bundle.LoadAsset<GameObject>("assets/throne_prefabs/lokithrone.prefab");

            if (thronePrefab == null)
            {
                Logger.LogError("Godly Throne prefab could not be found!");
                return;
            }

            Logger.LogInfo("Godly Throne prefab loaded successfully!");

            // Update later finds this registration by the prefab's name through
            // GetNetworkPrefabRef.
            NetworkPrefabs.RegisterNetworkPrefab(thronePrefab);
            Logger.LogInfo("Godly Throne prefab registered");

            Logger.LogInfo("Godly Throne bundle loading requested!");
        }

        private IEnumerator OnBundleLoaded(AssetBundle bundle)
        {
            Logger.LogInfo("Godly Throne bundle loaded!");
            yield break;
        }

        private void Update()
        {
            if (Input.GetKeyDown(summonKey.Value))
            {
                if (spawnedThrone != null)
                {
                    if (Photon.Pun.PhotonNetwork.InRoom)
                    {
                        // Non-hosts return without clearing spawnedThrone, so a later press tries
                        // removal again instead of spawning.
                        if (!Photon.Pun.PhotonNetwork.IsMasterClient)
                        {
                            Logger.LogWarning("Only the host can remove the throne!");
                            return;
                        }

                        Photon.Pun.PhotonNetwork.Destroy(spawnedThrone);
                    }
                    else
                    {
                        Object.Destroy(spawnedThrone);
                    }

                    // Clearing the field makes the next press spawn a new throne.
                    spawnedThrone = null;
                    Logger.LogInfo("Throne removed!");
                }
                else
                {
                    Logger.LogInfo("Throne summon key pressed!");

                    PrefabRef thronePrefabRef =
                        thronePrefab == null ? null : NetworkPrefabs.GetNetworkPrefabRef(thronePrefab.name);

                    if (thronePrefabRef == null)
                    {
                        Logger.LogError("Could not find the throne's network prefab reference!");
                        return;
                    }

                    if (PlayerAvatar.instance == null)
                    {
                        Logger.LogError("PlayerAvatar instance not found!");
                        return;
                    }

                    Vector3 forward = Camera.main.transform.forward;
// Zeroing y keeps the spawn point level with the camera. For example, forward (0, 0.6, 0.8)
// becomes (0, 0, 0.8), then (0, 0, 1) after normalizing, which puts the throne exactly 3 units
// ahead horizontally.
forward.y = 0f;
forward.Normalize();

Vector3 spawnPosition = Camera.main.transform.position + forward * 3f;

Logger.LogInfo("Player position: " + PlayerAvatar.instance.transform.position);
Logger.LogInfo("Player forward: " + PlayerAvatar.instance.transform.forward);
Logger.LogInfo("Calculated throne position: " + spawnPosition);
Logger.LogInfo("Camera position: " + Camera.main.transform.position);
Logger.LogInfo("Camera forward: " + Camera.main.transform.forward);

// A half turn around the vertical axis makes the throne face back toward the player.
Quaternion spawnRotation = PlayerAvatar.instance.transform.rotation * Quaternion.Euler(0, 180, 0);

spawnedThrone = NetworkPrefabs.SpawnNetworkPrefab(thronePrefabRef, spawnPosition, spawnRotation);

// Disable the root Animator in case it's keeping the throne stuck
var rootAnimator = spawnedThrone.GetComponent("Animator");
if (rootAnimator != null)
{
    // Reflection sets enabled on the component found by the name Animator, and the next line reads
    // it back to confirm it is false.
    rootAnimator.GetType().GetProperty("enabled").SetValue(rootAnimator, false);
    Logger.LogInfo("Root Animator enabled: " + rootAnimator.GetType().GetProperty("enabled").GetValue(rootAnimator));
}
else
{
    Logger.LogInfo("No Animator found on throne root.");
}

// Log where the throne actually ended up
Logger.LogInfo("Actual throne position: " + spawnedThrone.transform.position);

// Check again after a short delay to see if something moves it
StartCoroutine(CheckThronePosition(spawnedThrone));

Logger.LogInfo("Throne spawn result: " + (spawnedThrone != null));
                }
            }
        }
        private IEnumerator CheckThronePosition(GameObject throne)
        {
            // The one-second wait gives other scripts and physics time to move the throne before
            // its position is logged again.
            yield return new WaitForSeconds(1f);

            // A destroyed Unity object compares equal to null, so this branch also catches removal
            // during the wait.
            if (throne != null)
                    Logger.LogInfo("Throne position after 1 second: " + throne.transform.position);
                    else
                    Logger.LogInfo("Throne was destroyed within 1 second.");
                }
    }
}
