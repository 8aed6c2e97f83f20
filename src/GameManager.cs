/*
 * Keeps one persistent manager that spawns a base object from BasePrefab at the origin on start,
 * and can destroy it and spawn it again.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameObject BasePrefab;
    private GameObject spawnedBase;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = gameObject.GetComponent<GameManager>();
    }

    private void Start()
    {
        spawnedBase = Instantiate(BasePrefab, Vector3.zero, Quaternion.identity) as GameObject;
    }

    public void DestroyBase()
    {
        if (spawnedBase != null)
        {
            Destroy(spawnedBase);
        }
    }

    public void MakeBase()
    {
        // Replaces the tracked reference, so a base spawned earlier stays in the scene untracked
        // unless DestroyBase ran first.
        spawnedBase = Instantiate(BasePrefab, Vector3.zero, Quaternion.identity) as GameObject;
    }
}
