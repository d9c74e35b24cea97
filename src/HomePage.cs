using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * General script of team for button navigation in HomePage
 */
public class HomePage : MonoBehaviour
{
    public void ViewBtn() {
        // Goes to the dance selection scene.
        SceneManager.LoadScene("SelectDancePage");
    }

    public void InstructionsBtn() {
        SceneManager.LoadScene("InstructionsPage");
    }

    public void ExitBtn() {
        // Application.Quit does nothing in the editor, so the log line is the only sign there.
        Application.Quit();
        Debug.Log("User has exited the application.");
    }
}
