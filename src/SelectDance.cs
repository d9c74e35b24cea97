/*
 * Lets the player pick a dance from a dropdown, then loads that dance's text resources into static
 * fields that later scenes read after the scene changes. A dropdown change runs
 * OnDropdownValueChanged, which shows or hides the button panel and, for a listed option, calls
 * one per-dance method. Each of those methods sets danceName and then reads the info file and the
 * timestamp file whose paths are built from it. The timestamp reader counts entries in one pass
 * and then fills an array of exactly that size in a second pass.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using TMPro;
using FMODUnity;
using UnityEngine.Events;

public class SelectDance : MonoBehaviour
{
    public GameObject panelButtons;
    public GameObject btnBack;
    public TMP_Dropdown dropdown;
    
    /// <summary>
    /// Filled from one dance's info file, one line each in the declared order; they keep the last
    /// loaded dance's values, including when a later info file is missing.
    /// </summary>
    public static string txtName;
    public static string txtSuite;
    public static string txtPlace;
    public static string txtEmotion;
    public static string txtDescription;
    public static string txtEnvironment;

    /// <summary>
    /// Both the Resources folder and the file names are built from this, so it must match the
    /// folder name, which is why it can differ from the dropdown text: the option "Jota Gumaqueña"
    /// loads "JotaGumaqueña".
    /// </summary>
    public static string danceName;
    
    /// <summary>
    /// Number of filled rows; a missing timestamp file sets it to 0 while timestamps keeps its
    /// earlier array, so this count, not the array length, tells how many rows belong to the
    /// current dance.
    /// </summary>
    public static int cntTimestamps;
    /// <summary>
    /// One row per "Fig." entry: column 0 holds the whole heading line, column 1 the trimmed start
    /// time and column 2 the description text.
    /// </summary>
    public static string[,] timestamps;

    public void Start()
    {
        // No dance is chosen yet, so only the back button shows.
        SetPanels(false);
        dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
    }

    /// <summary>
    /// Keeps the two objects in opposite states: true shows the buttons and hides back, false does
    /// the reverse.
    /// </summary>
    private void SetPanels(bool isVisible)
    {
        panelButtons.SetActive(isVisible);
        btnBack.SetActive(!isVisible);
    }
    
    private void ReadDanceInfoTextFile(string filename) 
    {
        // The path is "<name>/txt_dance_info_<name>" under a Resources folder, with no extension,
        // as Resources.Load expects.
        TextAsset textAsset = Resources.Load<TextAsset>(filename + "/txt_dance_info_" + filename);
        if (textAsset != null)
        {
            StringReader reader = new StringReader(textAsset.text);

            // Lines are taken by position, so the file must list name, suite, place, emotion,
            // description and environment in that order; a file with fewer lines leaves the
            // remaining fields null.
            txtName = reader.ReadLine();
            txtSuite = reader.ReadLine();
            txtPlace = reader.ReadLine();
            txtEmotion = reader.ReadLine();
            txtDescription = reader.ReadLine();
            txtEnvironment = reader.ReadLine();

            reader.Close();
        }
        else
        {
            UnityEngine.Debug.LogError("Text file not found in Resources folder: " + filename);
        }
    }

    private void ReadTimestampTextFile(string filename)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(filename + "/txt_timestamp_" + filename);

        // The first pass only counts heading lines, so the array can be allocated at its final
        // size before the second pass fills it.
        int cnt = 0;
        if (textAsset != null)
        {
            StringReader reader = new StringReader(textAsset.text);
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                if (CheckFirstWord(line) == true)
                {
                    cnt++;
                }
            }

            reader.Close();

            AssignTimestampsToArray(textAsset, cnt);
        }
        else
        {
            UnityEngine.Debug.Log("Text file not found in Resources folder: " + filename);
        }

        // Runs on both branches, so a missing file leaves the count at 0.
        cntTimestamps = cnt;
    }

    private void AssignTimestampsToArray(TextAsset textAsset, int length)
    {
        // Three columns per entry; column 2 stays null for an entry with no non-empty line after
        // its time line.
        timestamps = new string[length,3];

        UnityEngine.Debug.Log("length" + timestamps.Length);
        if (textAsset != null)
        {
            StringReader reader = new StringReader(textAsset.text);
            string line;
            // Starts at -1 so text lines before the first heading are skipped and the first
            // heading lands in row 0.
            int index = -1;
            

            while ((line = reader.ReadLine()) != null)
            {
                if (CheckFirstWord(line) == true)
                {
                    index++;
                    timestamps[index, 0] = line;
                    // The line right after a heading is always taken as its time; for example
                    // "0:45 - 1:10" is stored as "0:45".
                    line = reader.ReadLine();
                    line = TrimTime(line); 
                    timestamps[index, 1] = line;
                }
                else if(line.Equals("") == false && index >= 0)
                {
                    // Each later non-empty line overwrites this cell, so only the last text line
                    // before the next heading is kept. Example: heading "Fig. 2 Turn", time
                    // "1:10", then "Step A" and "Step B" gives the row ["Fig. 2 Turn", "1:10",
                    // "Step B"].
                    timestamps[index, 2] = line;
                }           
            }

            reader.Close();
        }
        else
        {
            UnityEngine.Debug.LogError("Text file not found in Resources folder.");
        }
    }

   /// <summary>
   /// Keeps the text before the first space, so "  0:45 - 1:10" becomes "0:45". A line with no
   /// space is kept whole.
   /// </summary>
   private string TrimTime(string line)
    {   
        string cleanString = line.Trim();
        int indexOfSpace = cleanString.IndexOf(' ');

        return indexOfSpace < 0 ? cleanString : cleanString.Substring(0, indexOfSpace);
    }

    private bool CheckFirstWord(string line)
    {
        // Splits on single spaces, so a line that starts with a space has an empty first word and
        // is not a heading; "fig." and "FIG." both match.
        string[] arrWord = line.Split(' ');
        return arrWord[0].Equals("Fig.", System.StringComparison.OrdinalIgnoreCase);
    }

    private void OnDropdownValueChanged(int index)
    {
        // Matches on the option's shown text, so renaming an option in the dropdown needs the same
        // change here.
        string value = dropdown.options[index].text;
        if (index == 0)
        {
            // Index 0 is the empty choice and hides the buttons again; an option text not listed
            // below changes nothing.
            SetPanels(false);
        }
        else if (value == "Jota Gumaqueña")
        {
            SetPanels(true);
            JotaGumaqueña();
        }
        else if (value == "Kinugsik-Kugsik")
        {
            SetPanels(true);
            Kinugsikkugsik();
        }
        else if (value == "Lapay Bantigue")
        {
            SetPanels(true);
            LapayBantigue();  
        }
        else if (value == "Pangalay")
        {
            SetPanels(true);
            Pangalay();   
        }
        else if (value == "Pattong")
        {
            SetPanels(true);
            Pattong();   
        }
         else if (value == "Kinaransa")
        {
            SetPanels(true);
            Kinaransa();   
        }
         else if (value == "Putritos")
        {
            SetPanels(true);
            Putritos();   
        }
        else if (value == "Itik-Itik")
        {
            SetPanels(true);
            ItikItik();   
        }
        else if (value == "Jota Mallaguena")
        {
            SetPanels(true);
            JotaMallaguena();   
        }
        else if (value == "Kuratsa")
        {
            SetPanels(true);
            Kuratsa();   
        }
    }

    private void JotaGumaqueña()
    {
        danceName = "JotaGumaqueña";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void Kinugsikkugsik()
    {
        danceName = "Kinugsik-Kugsik";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void LapayBantigue(){
        danceName = "LapayBantigue";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void Pangalay(){
        danceName = "Pangalay";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void Pattong(){
        danceName = "Pattong";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }
    private void Kinaransa()
    {
        danceName = "Kinaransa";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void Putritos()
    {
        danceName = "Putritos";
        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void ItikItik()
    {
        danceName = "Itik-Itik";
        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void JotaMallaguena()
    {
        danceName = "JotaMallaguena";
        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }

    private void Kuratsa()
    {
        danceName = "Kuratsa";

        ReadDanceInfoTextFile(danceName);
        ReadTimestampTextFile(danceName);
    }
}
