/*
 * Awake reads three JSON text assets from Resources/Data and turns each into a wrapper whose
 * dataArray holds one row per entry. The row fields are matched to the JSON keys by their names.
 */
using UnityEngine;

//Loads the sheets under Resources/Data
public class DataLoad : MonoBehaviour
{
    public Info_Day info_Day;
    public Scenario_Close scenario_Close;
    public Translate translate;

    /// <summary>
    /// All three assets must exist: a missing one makes Resources.Load give null, and reading its
    /// text then throws before the later sheets load.
    /// </summary>
    private void Awake()
    {
        info_Day = JsonUtility.FromJson<Info_Day>(Resources.Load<TextAsset>("Data/Info_Day").text);
        scenario_Close = JsonUtility.FromJson<Scenario_Close>(Resources.Load<TextAsset>("Data/Scenario_Close").text);
        translate = JsonUtility.FromJson<Translate>(Resources.Load<TextAsset>("Data/Translate").text);
    }
}

public class Info_Day
{
    public Info_DayData[] dataArray;
}

[System.Serializable]
public class Info_DayData
{
    public int Need_People;
    public float Time_Enemy;
    public int Battery;
    public int Supervisor;
}

public class Scenario_Close
{
    public Scenario_CloseData[] dataArray;
}

[System.Serializable]
public class Scenario_CloseData
{
    public int Day;
    public string Select_character;
    public string Talk_idx;
    public string Next_talk_idx;
    public string Condition_enter;
    public int Condition_enter_value;
    public string Position;
    public string Character_atlas;
    public string Character_spritename;
    public string Character_name;
    public string Ko;
    public string Sf_play;
    public int Decision;
    public string[] Answer;
    public string Close;
}

public class Translate
{
    public TranslateData[] dataArray;
}

[System.Serializable]
public class TranslateData
{
    public string Ko;
    public string En;
}
