using UnityEngine;

/// <summary>
/// The objects that the game's first scene holds: the managers that the scripts reach through their
/// instance fields, GameObject.Find names and the GameFlow animator, with the inspector values their code needs.
/// </summary>
public static class FirstScene
{
    public static void Build(bool arcadeMachine)
    {
        TimeKeeperCheck timeKeeperCheck = Manager<TimeKeeperCheck>("TimeKeeperCheck", false);
        timeKeeperCheck.timekeeperPrefab = EngineHost.CreatePrefab("TimeKeeper");
        timeKeeperCheck.gameObject.SetActive(true);

        NetworkingManagerCheck networkingCheck = Manager<NetworkingManagerCheck>("NetworkingManagerCheck", false);
        networkingCheck.networkingManagerPrefab = EngineHost.CreatePrefab("NetworkingManager");
        networkingCheck.gameObject.SetActive(true);
    }

    /// <summary>A scene object holding one manager; inactive ones wait for their inspector values.</summary>
    static T Manager<T>(string name, bool active) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }
}
