/*
 * Loads the configured scene synchronously as soon as this starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkipScene : MonoBehaviour
{
    [SerializeField] string nextScene;
    void Start()
    {
        SceneManager.LoadScene(nextScene);
    }
}
