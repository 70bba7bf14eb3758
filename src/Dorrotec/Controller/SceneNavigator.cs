/*
 * Start reads the name saved under the "Scene" key as the previous scene when canGoBack is set,
 * otherwise it uses the configured default. It then saves the current scene's name there.
 * GoToScene raises IsChanging, shows the loading animation and loads asynchronously. IsChanging
 * stays true for the rest of this scene's life. GoToPreviousScene quits when no previous name is
 * set. Escape only shows the back confirmation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dorrotec.Controller
{
    public class SceneNavigator : MonoBehaviour
    {
        [SerializeField] string defaultPreviousScene;
        [SerializeField] GameObject loadAnimation;
        [SerializeField] GameObject backConfirmation;

        /// <summary>
        /// Read elsewhere, for example by DesktopTargetController.AdoptChild, to refuse work while
        /// a load is pending.
        /// </summary>
        public bool IsChanging;
        [SerializeField] bool canGoBack;
        string previousScene, currentScene;

        void Start()
        {
            Screen.fullScreen = false;
            IsChanging = false;
            if (canGoBack)
            {
                // Must read before the current name is written to the same key a few lines below.
                previousScene = PlayerPrefs.GetString("Scene");
            }
            else
            {
                previousScene = defaultPreviousScene;
            }
            Time.timeScale = 1;
            currentScene = SceneManager.GetActiveScene().name;
            PlayerPrefs.SetString("Scene", currentScene);
        }

        public void GoToScene(string newScene)
        {
            IsChanging = true;
            if (loadAnimation != null)
            {
                loadAnimation.SetActive(true);
            }
            SceneManager.LoadSceneAsync(newScene);
        }

        public void GoToPreviousScene()
        {
            // Set even when the game then quits.
            IsChanging = true;
            if (!string.IsNullOrEmpty(previousScene))
            {
                GoToScene(previousScene);
            }
            else
            {
                QuitGame();
            }
        }

        public void RestartScene()
        {
            SceneManager.LoadScene(currentScene);
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                backConfirmation.SetActive(true);
            }
        }
    }
}
