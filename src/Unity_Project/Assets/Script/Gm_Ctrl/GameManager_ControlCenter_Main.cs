/*
 * Runs the game's day loop. Start loads the save through Reset_Continue, which hides the end,
 * result and evening panels and calls Stage_Init. While the state is Ingame, Update counts the
 * enemy timer down; when it runs out, Update sets Game_Clear and Game_Over_Reason and starts
 * Game_Over_C, and Ending_C then picks the result screen or the final ending. m_Player_Stat,
 * m_Play_Save_Data and Infinity_Honor are the state that DataSave writes to Save.json and
 * Reset_Continue reads back. In Infinity mode, Check_Infinity_Ending_Condition either moves to the
 * next stage or keeps the best score and shows the ending, and a rewarded ad can continue a failed
 * run.
 */
using System.IO;
using UnityEngine;

public partial class GameManager_ControlCenter : MonoBehaviour
{
    public Game_UI m_UI;
    public DataLoad m_DataLoad;
    public SoundManager m_Sound;
    //Inspector
    public Game_Mode m_Game_Mode = Game_Mode.Normal;
    public bool Ad_Version = true;
    public int Add_People_Percent = 25;
    public GameObject[] QuestList = new GameObject[3];

    /// <summary>
    /// Counts for the day in progress; Stage_Info_Set replaces it with a fresh one each stage.
    /// </summary>
    public Day_Stat m_Day_Stat;
    public Player_Stat m_Player_Stat;
    public Play_Save_Data m_Play_Save_Data;
    public Game_State m_Game_State;
    public Infinity_Event m_Infinity_Event;
    public bool Game_Clear;
    public bool check_Supervisor;
    public bool check_Continue;
    public bool Check_Iron_Door_Open;
    public bool Close_Decision_Switch;
    public int Stage_PlayIdx;
    public int Infinity_Stage_PlayIdx;
    public int Infinity_Score;
    public int Infinity_Honor;
    /// <summary>
    /// Target taken from the day's row, not the count reached so far, which lives in
    /// m_Day_Stat.Need_People.
    /// </summary>
    public int Need_People;
    public int Temp_Left_People;
    public int Ad_Count;
    public int Advertisement_Amount;
    public int talkPeople_Count;
    /// <summary>
    /// Seconds left in the day. Stage_Info_Set fills it and Time_Total_Enemy from the same row, and
    /// Update lowers it by Time.deltaTime and clamps it at 0.
    /// </summary>
    public float Time_Left_Enemy;
    public float Time_Total_Enemy;
    public string Game_Over_Reason = string.Empty;
    public string End_PlayIdx;
    public string Closing_PlayIdx;
    public string talkPeople;
    public Scenario_CloseData temp_close_Data;

    private void Start()
    {
        Reset_Continue();
    }

    private void Update()
    {
        if (m_Game_State == Game_State.Ingame)
        {
            Time_Left_Enemy -= Time.deltaTime;
            // While m_Game_State stays Ingame this branch runs again on every frame, so the state
            // has to leave Ingame for Game_Over_C to start only once.
            if (Time_Left_Enemy <= 0)
            {
                Time_Left_Enemy = 0;
                // A clear needs the target met and at least one person left. With Need_People 3, a
                // count of 3 and People 5 it is true; with People 0 it is false whatever the
                // count.
                Game_Clear = m_Day_Stat.Need_People >= Need_People && m_Player_Stat.People > 0;
                Game_Over_Reason = m_Player_Stat.People > 0 ? string.Empty : "People";
                StartCoroutine(Game_Over_C());
            }
        }
    }

    #region Stage
    private void Stage_Info_Set(int idx)
    {
        // idx indexes the day table directly, so an index past its end throws
        // IndexOutOfRangeException.
        Info_DayData temp_Day = m_DataLoad.info_Day.dataArray[idx];
        Need_People = temp_Day.Need_People;
        Time_Total_Enemy = temp_Day.Time_Enemy;
        Time_Left_Enemy = temp_Day.Time_Enemy;
        // The new Day_Stat zeroes the last stage's counts before the state turns Ingame and Update
        // starts the countdown.
        m_Day_Stat = new Day_Stat();
        m_Game_State = Game_State.Ingame;
    }

    private void Event_Stage_Set()
    {
        if (m_Game_Mode == Game_Mode.Normal)
        {
            // Only a Supervisor value of 1 in the row shows the icon.
            check_Supervisor = m_DataLoad.info_Day.dataArray[Stage_PlayIdx].Supervisor == 1;
            m_UI.Ingame_Tutorial.Supervisor_Icon.SetActive(check_Supervisor);
        }
        else if (m_Game_Mode == Game_Mode.Infinity)
        {
            // The stage index is cast straight to the enum, so index 4 gives Idx_4_brokenClock; an
            // index with no matching member still casts, to an unnamed value.
            m_Infinity_Event = (Infinity_Event)Infinity_Stage_PlayIdx;
        }
    }

    private void UI_Data_Show()
    {
        m_UI.People_Need_Label.text = m_Day_Stat.Need_People.ToString() + "/" + Need_People.ToString();
    }
    #endregion

    #region Resource
    public void Effect_Sound_Play(string name, int idx)
    {
        // "-" marks a row with no sound, so nothing is loaded or played.
        if (name != "-")
        {
            m_Sound.Effect_Source.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
        }
    }

    public UIAtlas FindAtlas(string name)
    {
        return Resources.Load<UIAtlas>("Atlas/" + name);
    }

    public string Translate_Text(string text)
    {
        // This is a linear search of the Ko column. The first match returns its En text, and text
        // with no match comes back unchanged.
        TranslateData[] list = m_DataLoad.translate.dataArray;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].Ko == text)
            {
                return list[i].En;
            }
        }
        return text;
    }
    #endregion

    #region Save
    private string Save_Path()
    {
        return Path.Combine(Application.persistentDataPath, "Save.json");
    }

    private System.Collections.IEnumerator DataSave(bool check, string text)
    {
        Save_File save = new Save_File { m_Player_Stat = m_Player_Stat, m_Play_Save_Data = m_Play_Save_Data, Infinity_Honor = Infinity_Honor };
        Directory.CreateDirectory(Application.persistentDataPath);
        // The whole file is rewritten before the first yield, so it is already on disk when
        // StartCoroutine returns to the caller.
        File.WriteAllText(Save_Path(), JsonUtility.ToJson(save));
        yield return null;
    }

    //Starts again from the save, as the start does
    public void Reset_Continue()
    {
        // With no save file, the values already on the component are kept, so a first start uses
        // them.
        if (File.Exists(Save_Path()))
        {
            Save_File save = JsonUtility.FromJson<Save_File>(File.ReadAllText(Save_Path()));
            m_Player_Stat = save.m_Player_Stat;
            m_Play_Save_Data = save.m_Play_Save_Data;
            Infinity_Honor = save.Infinity_Honor;
        }
        // The Infinity stage and score are cleared on every call, whatever the save holds, so a
        // restart begins a run at stage 0.
        Infinity_Stage_PlayIdx = 0;
        Infinity_Score = 0;
        check_Continue = false;
        Stage_PlayIdx = m_Player_Stat.Day;
        // The overlay panels are hidden here because this method also handles the end-screen
        // button.
        m_UI.GameEnd.gameObject.SetActive(false);
        m_UI.Result_Day.gameObject.SetActive(false);
        m_UI.Result_Day.Connect_Internet.SetActive(false);
        m_UI.Closing.gameObject.SetActive(false);
        m_UI.Closing.Decision.SetActive(false);
        m_UI.Ingame.SetActive(true);
        Stage_Init();
    }
    #endregion

    #region Ending
    private System.Collections.IEnumerator Ending_C()
    {
        // With six day rows, index 4 goes on to the result screen, while index 5, the last row,
        // takes the ending branch.
        if (Stage_PlayIdx + 1 < m_DataLoad.info_Day.dataArray.Length)
        {
            StartCoroutine(Result_Day_C());
        }
        else
        {
            m_Play_Save_Data.Game_Clear = true;
            // A fresh Player_Stat is saved together with the clear flag, so the next
            // Reset_Continue starts over from the first day while Game_Clear stays true.
            m_Player_Stat = new Player_Stat();
            StartCoroutine(DataSave(false, string.Empty));
            StartCoroutine(GameEnd_Show_C("ed_0"));
        }
        yield return null;
    }

    private System.Collections.IEnumerator GameEnd_Show_C(string sprite_Name)
    {
        // The button stays hidden through both waits, 1.5 seconds in all, before it can be
        // pressed.
        m_UI.GameEnd.End_Button.SetActive(false);
        m_UI.EnterPart.ResetToBeginning();
        yield return new WaitForSeconds(1f);
        m_UI.GameEnd.BG_Sprite.atlas = FindAtlas("Ending");
        m_UI.GameEnd.BG_Sprite.spriteName = sprite_Name;
        // Clearing first keeps repeated endings from stacking several Reset_Continue handlers on
        // one button.
        m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick.Clear();
        // The handler is bound by method name, so renaming Reset_Continue breaks the button.
        EventDelegate.Add(m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick, new EventDelegate(this, "Reset_Continue"));
        m_UI.GameEnd.gameObject.SetActive(true);
        m_UI.GameEnd.End_Label.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        m_UI.GameEnd.End_Button.GetComponent<UIButton>().enabled = true;
        m_UI.GameEnd.End_Button.SetActive(true);
    }

    public void Next_Day()
    {
        // Day is raised before the save, so the file already points at the next day.
        m_Player_Stat.Day++;
        StartCoroutine(DataSave(false, string.Empty));
        Stage_PlayIdx = m_Player_Stat.Day;
        m_UI.Closing.gameObject.SetActive(false);
        m_UI.Ingame.SetActive(true);
        Stage_Init();
    }
    #endregion

    #region Infinity
    private System.Collections.IEnumerator Check_Infinity_Ending_Condition(bool check)
    {
        if (check)
        {
            // A passed stage moves to the next index and, after a one-second wait, hides the
            // result panel and starts that stage.
            Infinity_Stage_PlayIdx++;
            m_UI.EnterPart.ResetToBeginning();
            yield return new WaitForSeconds(1f);
            m_UI.Result_Day.gameObject.SetActive(false);
            Stage_Init();
        }
        else
        {
            // Only a higher score replaces the best: a score of 20 against an honor of 9 gives 20,
            // while 20 against 20 leaves it as it is.
            if (Infinity_Score > Infinity_Honor)
            {
                Infinity_Honor = Infinity_Score;
            }
            StartCoroutine(DataSave(false, string.Empty));
            StartCoroutine(GameEnd_Show_C("Dot"));
        }
    }

    public void Continue_AD()
    {
        // When offline, only the reconnect prompt appears and no ad is requested.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.m_UI.Result_Day.Connect_Internet_Continue.SetActive(true);
        }
        else
        {
            UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions
            {
                resultCallback = Show_Continue_AdOn
            };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
        }
    }

    public void Show_Continue_AdOn(UnityEngine.Advertisements.ShowResult result)
    {
        // The run continues whatever ShowResult arrives. check_Continue stays set until
        // Reset_Continue clears it.
        check_Continue = true;
        this.m_UI.Result_Day.Connect_Internet_Continue.SetActive(false);
        this.m_UI.Result_Day.Continue_AD.SetActive(false);
        StartCoroutine(Check_Infinity_Ending_Condition(true));
    }
    #endregion
}
