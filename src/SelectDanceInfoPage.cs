/*
 * Acts on the dance chosen in SelectDance. View loads a background scene for the dropdown's
 * current index, MainMenu returns to the home scene, and Download copies that dance's
 * StreamingAssets files into a folder under Application.dataPath. Download relies on CreateFolder
 * running first, because CreateFolder sets folderPath and DownloadAllFiles uses it as the
 * destination.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement; //used to define the level/scene to be loaded
using UnityEngine.UI;
using TMPro;

public class SelectDanceInfoPage : MonoBehaviour
{
    private string txtFilePath;
    private string folderPath;

    public TMP_Dropdown Dropdown;

    public void View()
    {
        // Several indices share a scene; for example 3, 4 and 5 all load "SeasideBackground", and
        // values above 10 only log a warning.
        switch (Dropdown.value)
        {
            case 1:   
                SceneManager.LoadScene("Ballroom");    
                break;
            case 2:   
                SceneManager.LoadScene("MountainBackground");    
                break;
            case 3:   
                SceneManager.LoadScene("SeasideBackground");    
                break;
            case 4:   
                SceneManager.LoadScene("SeasideBackground");    
                break;
            case 5:   
                SceneManager.LoadScene("SeasideBackground");    
                break;
            case 6:   
                SceneManager.LoadScene("Field");    
                break;
            case 7:   
                SceneManager.LoadScene("townSquare");    
                break;
            case 8:   
                SceneManager.LoadScene("Field");    
                break;
            case 9:
                SceneManager.LoadScene("Ballroom");
                break;
            case 10:   
                SceneManager.LoadScene("townSquare");    
                break;
            case 0:
                // Nothing happens when the empty option is selected
                break;
            default:
                UnityEngine.Debug.LogWarning("Invalid dropdown value");
                break;
        }
    }

    public void Download()
    {
        
        CreateFolder();
        DownloadAllFiles();

        UnityEngine.Debug.Log("Files have been downloaded.");
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("HomePage");
    }

    private void CreateFolder(){
        string dance = SelectDance.danceName;
        // Named from the static danceName, so it reflects the last dance picked on the selection
        // page; an existing folder is reused and its files are overwritten.
        folderPath = Path.Combine(Application.dataPath, "Downloads_" + dance);
        
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
            UnityEngine.Debug.Log("New folder created: " + folderPath);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Folder already exists: " + folderPath);
        }
    }

    private void DownloadAllFiles(){
        // Get all files from the source folder
        string dance = SelectDance.danceName;
        string streamingFolderPath = Path.Combine(Application.streamingAssetsPath, dance);

        // Copy each file from the source folder to the destination folder
        string destinationPath = Path.Combine(Application.dataPath, folderPath); 

        // Only files directly inside the dance folder are listed; subfolders are not copied.
        string[] files = Directory.GetFiles(streamingFolderPath); 
        foreach (string file in files)
        {
            // Exclude .meta files from being copied
            if (Path.GetExtension(file) != ".meta")
            {
                string fileName = Path.GetFileName(file);
                string destinationFile = Path.Combine(destinationPath, fileName);
                // true overwrites a file of the same name from an earlier download.
                File.Copy(file, destinationFile, true);
            }
        }
    }
}   
