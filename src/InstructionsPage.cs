using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * General script of team for button navigation in InstructionsPage
 */
public class InstructionsPage : MonoBehaviour
{
    public void BackBtn() {
        // Returns to the home scene.
        SceneManager.LoadScene("HomePage");
    }
}
