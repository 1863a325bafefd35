/*
 * Switches scenes through an intermediate "Load" scene: the host object's coroutine survives the
 * first switch, waits one frame, loads the target, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static void Load(string name)
    {
        GameObject host = new GameObject("LevelManager");
        LevelManager instance = host.AddComponent<LevelManager>();
        instance.StartCoroutine(instance.InnerLoad(name));
    }

    private IEnumerator InnerLoad(string name)
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("Load");
        yield return null;
        SceneManager.LoadScene(name);
        Destroy(gameObject);
    }
}
