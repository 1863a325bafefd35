/*
 * Loads the Menu scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstRun : MonoBehaviour {

	void Start()
    {
        SceneManager.LoadScene("Menu");
    }

}
