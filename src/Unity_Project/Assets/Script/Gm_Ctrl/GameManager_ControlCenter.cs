/*
 * Runs the end-of-day flow of a partial game controller as a chain of coroutines and UI callbacks.
 * Game_Over_C fills and animates the day result panel and applies the day's people and score
 * changes. Result_Day, or the Connect_Internet retry, may show a rewarded ad and then always
 * reaches Check_Ending_Condition, either directly or through the Show_AdOn callback. That step
 * either plays the clear ending or shows a failure ending screen. Result_Day_C opens the evening
 * closing scene, and Result_Day_Talk with Next_Result_Day_Talk_C then steps one scenario row at a
 * time through a character conversation. Stage_Init resets the in-game UI before a day is played.
 */
using System.Collections.Generic;
using UnityEngine;


public partial class GameManager_ControlCenter : MonoBehaviour
{
    #region Game Over
    /// <summary>
    /// Fills the day result panel from m_Day_Stat and applies the day's rewards to m_Player_Stat
    /// before showing it. The one-second wait lets the EnterPart tween play before the panel
    /// content changes. The stamp sound is played two seconds after the panel is shown, so it
    /// follows the stamp's scale tween.
    /// </summary>
    private System.Collections.IEnumerator Game_Over_C()
    {
        m_Game_State = Game_State.Result_Day_Judge;
        // Restarts the shared screen-transition tween that the other coroutines in this file also
        // reset before a wait.
        this.m_UI.EnterPart.ResetToBeginning();
        yield return new WaitForSeconds(1f);
        //연결버튼(기본)
        this.m_UI.Result_Day.Connect_Internet_Continue.SetActive(false);
        this.m_UI.Result_Day.Continue_AD.SetActive(false);
        this.m_UI.Result_Day.Infinity_Score.SetActive(false);
        this.m_UI.Ingame_Tutorial.Ingame_Close.SetActive(false);
        this.m_UI.Ingame_Tutorial.Ingame_Close_Skip_Button.SetActive(false);
        // Each info label gets its alpha zeroed and its tweens rewound so the entries fade and
        // slide in again every time the panel opens.
        this.m_UI.Result_Day.Info_Result_Title.GetComponent<TweenAlpha>().ResetToBeginning();
        this.m_UI.Result_Day.Info_Result_Title.GetComponent<TweenPosition>().ResetToBeginning();
        this.m_UI.Result_Day.Info_People_Pass.alpha = 0;
        this.m_UI.Result_Day.Info_People_Pass.GetComponent<TweenAlpha>().ResetToBeginning();
        this.m_UI.Result_Day.Info_People_Pass.GetComponent<TweenPosition>().ResetToBeginning();
        this.m_UI.Result_Day.Info_People_Pass.text = this.m_Day_Stat.People_Pass.ToString();
        this.m_UI.Result_Day.Info_People_Fail.text = this.m_Day_Stat.People_Fail.ToString();
        this.m_UI.Result_Day.Info_Zombie_Pass.alpha = 0;
        this.m_UI.Result_Day.Info_Zombie_Pass.GetComponent<TweenAlpha>().ResetToBeginning();
        this.m_UI.Result_Day.Info_Zombie_Pass.GetComponent<TweenPosition>().ResetToBeginning();
        this.m_UI.Result_Day.Info_Zombie_Pass.text = this.m_Day_Stat.Zombie_Pass.ToString();
        this.m_UI.Result_Day.Info_Zombie_Fail.text = this.m_Day_Stat.Zombie_Fail.ToString();
        this.m_UI.Result_Day.Info_Left.alpha = 0;
        this.m_UI.Result_Day.Info_Left.GetComponent<TweenAlpha>().ResetToBeginning();
        // A negative head count is clamped to zero first, so the "left" label and later additions
        // never start below zero.
        if(m_Player_Stat.People < 0)
        {
            m_Player_Stat.People = 0;
        }
        // Integer division truncates. For example, 7 people passed plus 3 zombies passed at 20
        // percent gives 10 * 20 / 100 = 2, while a total of 6 at 15 percent gives 90 / 100 = 0,
        // and then no "+" is shown.
        int Add_People = (m_Day_Stat.People_Pass + m_Day_Stat.Zombie_Pass) * Add_People_Percent / 100;
        // The label shows the count before this day's addition. The " +N" suffix is appended only
        // when the addition is positive.
        this.m_UI.Result_Day.Info_Left.text = this.m_Player_Stat.People.ToString();
        // Infinity_Score gains every passed person and zombie whatever the game mode. Only
        // Infinity mode displays it.
        Infinity_Score = Infinity_Score + m_Day_Stat.People_Pass + m_Day_Stat.Zombie_Pass;
        if(Add_People > 0)
        {
            this.m_UI.Result_Day.Info_Left.text = this.m_Player_Stat.People.ToString() + " +" + Add_People.ToString();
            m_Player_Stat.People += Add_People;
        }
        // With the supervisor active, the whole passed total is added again as a bonus, on top of
        // the percentage addition above.
        if (check_Supervisor)
        {
            this.m_UI.Result_Day.Info_Bonus.text = "Bonus : " + (m_Day_Stat.People_Pass + m_Day_Stat.Zombie_Pass).ToString();
            m_Player_Stat.People += (m_Day_Stat.People_Pass + m_Day_Stat.Zombie_Pass);
            this.m_UI.Result_Day.Info_Bonus.gameObject.SetActive(true);
        }
        else
        {
            this.m_UI.Result_Day.Info_Bonus.gameObject.SetActive(false);
        }
        if (m_Game_Mode == Game_Mode.Normal)
        {
            this.m_UI.Result_Day.Info_Honor.gameObject.SetActive(false);
        }
        else if (m_Game_Mode == Game_Mode.Infinity)
        {
            this.m_UI.Result_Day.Info_Honor.text = this.Infinity_Honor.ToString();
            this.m_UI.Result_Day.Info_Honor.gameObject.SetActive(true);
            // Only a failed Infinity run gets the final score. It adds twice the remaining people
            // plus five per stage played. For example, 10 people on stage index 3 adds 20 + 15 =
            // 35.
            if(!Game_Clear)
            {
                Infinity_Score = Infinity_Score + (m_Player_Stat.People * 2) + (Infinity_Stage_PlayIdx * 5);
                this.m_UI.Result_Day.Infinity_Score.GetComponent<UILabel>().text = this.Infinity_Score.ToString();
                this.m_UI.Result_Day.Infinity_Score.GetComponent<TweenPosition>().ResetToBeginning();
                this.m_UI.Result_Day.Infinity_Score.SetActive(true);
                // The continue-by-ad button appears only while check_Continue is false, which
                // limits the ad continue.
                if(!check_Continue)
                {
                    this.m_UI.Result_Day.Continue_AD.SetActive(true);
                }
                else
                {
                    this.m_UI.Result_Day.Continue_AD.SetActive(false);
                }
            }
        }
        // Shows the day's gathered count against the overall Need_People target, for example
        // "4/10".
        this.m_UI.Result_Day.Info_Need.text = this.m_Day_Stat.Need_People.ToString() + "/" + Need_People.ToString();
        
        this.m_UI.Result_Day.Info_Next_Button.SetActive(false);

        // The stamp starts at zero scale so its TweenScale can grow it in. The sprite is picked
        // from Game_Clear before the panel becomes visible.
        this.m_UI.Result_Day.Stamp.transform.localScale = Vector3.zero;
        this.m_UI.Result_Day.Stamp.GetComponent<TweenScale>().ResetToBeginning();
        if (this.Game_Clear)
        {
            this.m_UI.Result_Day.Stamp.GetComponent<UISprite>().spriteName = "UI_Stamp_Pass";
        }
        else
        {
            this.m_UI.Result_Day.Stamp.GetComponent<UISprite>().spriteName = "UI_Stamp_Fail";
        }
        this.m_UI.Result_Day.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        this.Effect_Sound_Play("SE_Stamp", -1);
    }
    #endregion

    #region Stage
    /// <summary>
    /// Resets the in-game HUD before a day is played and records the starting head count.
    /// Stage_Info_Set and Event_Stage_Set are called before the timer value is computed, so the
    /// timer uses whatever values those calls leave.
    /// </summary>
    private void Stage_Init()
    {
        m_UI.InfoFly.m_Skel.gameObject.SetActive(false);
        m_UI.Character.gameObject.SetActive(false);
        m_UI.Ingame_Tutorial.Play_Button.SetActive(false);
        m_UI.Ingame_Tutorial.Supervisor_Icon.SetActive(false);
        m_UI.Timer.gameObject.SetActive(true);
        m_UI.InfoFly.InfoLabel.text = string.Empty;
        m_UI.Character.m_TalkBox_Label.text = string.Empty;
        m_UI.People_Need_Label.text = "0/0";
        // Temp_Left_People keeps the people count from the start of the day.
        // Check_Ending_Condition restores it when a failure ending is first recorded.
        Temp_Left_People = m_Player_Stat.People;

        // The tutorial buttons and the iron door are put back at fixed local positions, undoing
        // any movement from the previous day.
        m_UI.Ingame_Tutorial.Button_Pass.transform.localPosition = new Vector3(-51, 19, 0);
        m_UI.Ingame_Tutorial.Button_Stop.transform.localPosition = new Vector3(105, 23, 0);
        m_UI.Ingame_Tutorial.Button_Iron.transform.localPosition = new Vector3(-210, 23, 0);
        this.m_UI.Result.EventList[2].SetActive(false);
        this.m_UI.Result.EventList[3].SetActive(false);
        this.m_UI.Ingame_Tutorial.Iron_Door.transform.localPosition = new Vector3(-7, 443, 0);
        Check_Iron_Door_Open = false;

        Stage_Info_Set(Stage_PlayIdx);
        Event_Stage_Set();
        for (int i = 0; i < QuestList.Length; i++)
        {
            QuestList[i].SetActive(false);
        }
        // The timer fill is the time left scaled by a battery factor of 1 - (3 - Battery) * 0.1,
        // divided by the total time. The *100 and *0.01 cancel out. For example, Battery 1 gives a
        // factor of 0.8, and 60 left of 100 total gives 60 * 0.8 / 100 = 0.48. Battery 3 leaves
        // the time unchanged.
        m_UI.Timer.value = (Time_Left_Enemy * (1f - ((3 - m_DataLoad.info_Day.dataArray[Stage_PlayIdx].Battery) * 0.1f)) * 100 / (Time_Total_Enemy)) * 0.01f;
        if(m_Game_Mode == Game_Mode.Infinity)
        {
            // In Infinity mode the broken-clock event overrides the computed fill with a fixed
            // 0.7.
            if(m_Infinity_Event == Infinity_Event.Idx_4_brokenClock)
            {
                m_UI.Timer.value = 0.7f;
            }
        }
        UI_Data_Show();
    }

    #endregion
    #region result_Day
    /// <summary>
    /// Decides whether an ad plays before the ending check. Normal mode shows ads only when
    /// Ad_Version is set and the player has reached day 5. Infinity mode never does and goes
    /// straight to its own ending check.
    /// </summary>
    public void Result_Day()
    {
        if (this.m_Game_Mode == Game_Mode.Normal)
        {
            if (Ad_Version && m_Player_Stat.Day >= 5)
            {
                // Without a connection, the retry button is shown instead. Its handler,
                // Connect_Internet, repeats this decision.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    this.m_UI.Result_Day.Connect_Internet.SetActive(true);
                }
                else
                {
                    // A failed day always shows the rewarded video. Show_AdOn then continues to
                    // the ending check when the ad reports back.
                    if (!Game_Clear)
                    {
                        UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions
                        {
                            resultCallback = Show_AdOn
                        };
                        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
                    }
                    else
                    {
                        // A cleared day shows an ad on every second call. Ad_Count goes 1 (skip)
                        // and then 2 (show and reset to 0).
                        Ad_Count++;
                        if (Ad_Count == 2)
                        {
                            Ad_Count = 0;
                            UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions
                            {
                                resultCallback = Show_AdOn
                            };
                            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
                        }
                        else
                        {
                            this.m_UI.Result_Day.Connect_Internet.SetActive(false);
                            this.m_UI.Result_Day.Info_Next_Button.SetActive(false);
                            StartCoroutine(Check_Ending_Condition(Game_Clear));
                        }
                    }
                }
            }
            else
            {
                // With no ad to show, the flow moves on to the ending check straight away.
                this.m_UI.Result_Day.Connect_Internet.SetActive(false);
                this.m_UI.Result_Day.Info_Next_Button.SetActive(false);
                StartCoroutine(Check_Ending_Condition(Game_Clear));
            }
        }
        else if (this.m_Game_Mode == Game_Mode.Infinity)
        {
            this.m_UI.Result_Day.Info_Next_Button.SetActive(false);
            StartCoroutine(Check_Infinity_Ending_Condition(Game_Clear));
        }
    }
    /// <summary>
    /// Retry handler for the no-internet button. It follows Result_Day's ad logic, but on cleared
    /// days the shared Ad_Count must reach 3 rather than 2. For example, after Result_Day left the
    /// count at 1, a retry raises it to 2 and skips the ad.
    /// </summary>
    public void Connect_Internet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.m_UI.Result_Day.Connect_Internet.SetActive(true);
        }
        else
        {
            if (!Game_Clear)
            {
                UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions
                {
                    resultCallback = Show_AdOn
                };
                UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
            }
            else
            {
                Ad_Count++;
                if (Ad_Count == 3)
                {
                    Ad_Count = 0;
                    UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions
                    {
                        resultCallback = Show_AdOn
                    };
                    UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
                }
                else
                {
                    this.m_UI.Result_Day.Connect_Internet.SetActive(false);
                    this.m_UI.Result_Day.Info_Next_Button.SetActive(false);
                    StartCoroutine(Check_Ending_Condition(Game_Clear));
                }
            }
        }
    }
    /// <summary>
    /// Ad completion callback. The ShowResult value is not checked, so finished, skipped and failed
    /// ads all lead to the same ending check. Each call bumps the view counter and sends an
    /// analytics event named with that running number.
    /// </summary>
    public void Show_AdOn(UnityEngine.Advertisements.ShowResult result)
    {
        Advertisement_Amount++;
        AdBrixRmAOS.AdBrixRm.events("ADview_" + Advertisement_Amount);
        this.m_UI.Result_Day.Connect_Internet.SetActive(false);
        this.m_UI.Result_Day.Info_Next_Button.SetActive(false);
        StartCoroutine(Check_Ending_Condition(Game_Clear));
    }
    #endregion
    #region result_Day_Closing
    /// <summary>
    /// Opens the evening closing screen after the day result and decides which characters can be
    /// talked to. It also decides whether the next-day button is available from the start.
    /// </summary>
    private System.Collections.IEnumerator Result_Day_C()
    {
        m_UI.EnterPart.ResetToBeginning();
        yield return new WaitForSeconds(1f);
        m_UI.Ingame.SetActive(false);
        m_UI.Result_Day.gameObject.SetActive(false);
        m_UI.Closing.gameObject.SetActive(true);
        m_UI.Closing.TypeWrite_Button.SetActive(false);
        m_Sound.Audio_Play_BG(0);
        // Tutorial step 70 is the closing-screen tutorial. Advancing the counter to 71 makes the
        // hint show only once.
        if (m_Player_Stat.Tutorial == 70)
        {
            m_Player_Stat.Tutorial++;
            m_UI.Closing.Tutorial.SetActive(true);
        }
        else
        {
            m_UI.Closing.Tutorial.SetActive(false);
        }
        // All three character buttons are hidden and their portraits greyed, so that only
        // characters with a valid conversation are lit by the scan below.
        for (int i = 0; i < m_UI.Closing.ButtonList.Length; i++)
        {
            m_UI.Closing.ButtonList[i].SetActive(false);
            m_UI.Closing.SpriteList[i].gameObject.SetActive(false);
            m_UI.Closing.SpriteList[i].color = Color.gray;
        }
        // The entries stand for Brian, Belle and Alan, in that order, matching ButtonList and
        // SpriteList indices 0, 1 and 2.
        List<bool> Check_Talk_PeopleList = new List<bool> { false, false, false };
        // Becomes false when a character the player can talk to has a decision row today. Then a
        // save that has already cleared the game cannot skip straight to the next day.
        bool Check_Skip_Talk = true;
        for (int i = 0; i < this.m_DataLoad.scenario_Close.dataArray.Length; i++)
        {
            Scenario_CloseData temp_scenario = this.m_DataLoad.scenario_Close.dataArray[i];
            // Scenario Day values count from 1, while Stage_PlayIdx counts from 0.
            if (temp_scenario.Day == (Stage_PlayIdx + 1))
            {
                // Only the first "Start" row whose entry condition holds enables Brian. A "-"
                // condition means no condition, and otherwise the player's stored key value must
                // equal the row's value. The flag stops later Start rows from counting twice.
                if (temp_scenario.Select_character == "Brian" && !Check_Talk_PeopleList[0] && temp_scenario.Talk_idx == "Start")
                {
                    if (temp_scenario.Condition_enter == "-")
                    {
                        m_UI.Closing.ButtonList[0].SetActive(true);
                        m_UI.Closing.SpriteList[0].color = Color.white;
                        m_UI.Closing.SpriteList[0].gameObject.SetActive(true);
                        Check_Talk_PeopleList[0] = true;
                    }
                    else if (m_Player_Stat.Find_Key(temp_scenario.Condition_enter) == temp_scenario.Condition_enter_value)
                    {
                        m_UI.Closing.ButtonList[0].SetActive(true);
                        m_UI.Closing.SpriteList[0].color = Color.white;
                        m_UI.Closing.SpriteList[0].gameObject.SetActive(true);
                        Check_Talk_PeopleList[0] = true;
                    }
                }
                else if (temp_scenario.Select_character == "Brian" && Check_Talk_PeopleList[0] && temp_scenario.Decision == 1)
                {
                    if (m_Play_Save_Data.Game_Clear)
                    {
                        Check_Skip_Talk = false;
                    }
                }

                if (temp_scenario.Select_character == "Belle" && !Check_Talk_PeopleList[1] && temp_scenario.Talk_idx == "Start")
                {
                    if(temp_scenario.Condition_enter == "-")
                    {
                        m_UI.Closing.ButtonList[1].SetActive(true);
                        m_UI.Closing.SpriteList[1].color = Color.white;
                        m_UI.Closing.SpriteList[1].gameObject.SetActive(true);
                        Check_Talk_PeopleList[1] = true;
                    }
                    else if(m_Player_Stat.Find_Key(temp_scenario.Condition_enter) == temp_scenario.Condition_enter_value)
                    {
                        m_UI.Closing.ButtonList[1].SetActive(true);
                        m_UI.Closing.SpriteList[1].color = Color.white;
                        m_UI.Closing.SpriteList[1].gameObject.SetActive(true);
                        Check_Talk_PeopleList[1] = true;
                    }
                }
                else if (temp_scenario.Select_character == "Belle" && Check_Talk_PeopleList[1] && temp_scenario.Decision == 1)
                {
                    if (m_Play_Save_Data.Game_Clear)
                    {
                        Check_Skip_Talk = false;
                    }
                }

                if (temp_scenario.Select_character == "Alan" && !Check_Talk_PeopleList[2] && temp_scenario.Talk_idx == "Start")
                {
                    if (temp_scenario.Condition_enter == "-")
                    {
                        m_UI.Closing.ButtonList[2].SetActive(true);
                        m_UI.Closing.SpriteList[2].color = Color.white;
                        m_UI.Closing.SpriteList[2].gameObject.SetActive(true);
                        Check_Talk_PeopleList[2] = true;
                    }
                    else if (m_Player_Stat.Find_Key(temp_scenario.Condition_enter) == temp_scenario.Condition_enter_value)
                    {
                        m_UI.Closing.ButtonList[2].SetActive(true);
                        m_UI.Closing.SpriteList[2].color = Color.white;
                        m_UI.Closing.SpriteList[2].gameObject.SetActive(true);
                        Check_Talk_PeopleList[2] = true;
                    }
                }
                else if (temp_scenario.Select_character == "Alan" && Check_Talk_PeopleList[2] && temp_scenario.Decision == 1)
                {
                    if (m_Play_Save_Data.Game_Clear)
                    {
                        Check_Skip_Talk = false;
                    }
                }
            }
        }
        // Talk availability is counted into talkPeople_Count. Each Result_Day_Talk call decrements
        // it, and the "Finish" close step reveals the next-day button once it reaches zero.
        m_UI.Closing.Next_Day_Button.SetActive(true);
        talkPeople_Count = 0;
        for (int i=0;i< Check_Talk_PeopleList.Count;i++)
        {
            if(Check_Talk_PeopleList[i])
            {
                talkPeople_Count++;
            }
        }
        if(talkPeople_Count > 0)
        {
            m_UI.Closing.Next_Day_Button.SetActive(false);
        }
        else
        {
            m_UI.Closing.Next_Day_Button.SetActive(true);
        }
        // A save that has already cleared the game may go to the next day at once, unless an
        // available conversation holds a decision.
        if (Check_Skip_Talk && this.m_Play_Save_Data.Game_Clear)
        {
            m_UI.Closing.Next_Day_Button.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the matching ending. A cleared day (check true) starts Ending_C at once. Otherwise it
    /// fades, shows one of two failure endings, and enables the end button only after a further
    /// half-second delay.
    /// </summary>
    private System.Collections.IEnumerator Check_Ending_Condition(bool check)
    {
        // End_PlayIdx is reset to "Start" and the end screen is cleared to the "Dot" sprite with
        // its button disabled before either branch runs.
        End_PlayIdx = "Start";
        m_UI.GameEnd.BG_Sprite.atlas = FindAtlas("Ending");
        m_UI.GameEnd.BG_Sprite.spriteName = "Dot";
        m_UI.GameEnd.End_Button.GetComponent<UIButton>().enabled = false;
        m_UI.GameEnd.End_Label.SetActive(false);
        m_UI.GameEnd.End_Button.SetActive(false);
        m_UI.GameEnd.TextLabel.gameObject.SetActive(false);
        if (check)
        {
            Ending();
        }
        else
        {
            m_UI.EnterPart.ResetToBeginning();
            yield return new WaitForSeconds(1f);
            // Losing for the "People" reason shows ed_2 and is recorded as ending id 8. Any other
            // reason shows ed_1 with id 7.
            if (this.Game_Over_Reason == "People")
            {
                m_UI.GameEnd.BG_Sprite.atlas = FindAtlas("Ending");
                m_UI.GameEnd.BG_Sprite.spriteName = "ed_2";
                // The click list is cleared before Reset_Continue is added, so repeated game overs
                // do not stack duplicate handlers.
                m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick.Clear();
                EventDelegate.Add(m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick, new EventDelegate(this, "Reset_Continue"));
                // Only the first time an ending id is recorded, the stage index is set back to the
                // current day, the head count is restored to the day's starting value, and the
                // result is saved. Later failures with the same id save nothing here.
                if (this.m_Play_Save_Data.Game_ClearList.IndexOf(8) == -1)
                {
                    this.Stage_PlayIdx = m_Player_Stat.Day;
                    this.m_Player_Stat.People = this.Temp_Left_People;
                    this.m_Play_Save_Data.Game_ClearList.Add(8);
                    StartCoroutine(DataSave(false, string.Empty));
                }
            }
            else
            {
                m_UI.GameEnd.BG_Sprite.atlas = FindAtlas("Ending");
                m_UI.GameEnd.BG_Sprite.spriteName = "ed_1";
                m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick.Clear();
                EventDelegate.Add(m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick, new EventDelegate(this, "Reset_Continue"));
                if (this.m_Play_Save_Data.Game_ClearList.IndexOf(7) == -1)
                {
                    this.Stage_PlayIdx = m_Player_Stat.Day;
                    this.m_Player_Stat.People = this.Temp_Left_People;
                    this.m_Play_Save_Data.Game_ClearList.Add(7);
                    StartCoroutine(DataSave(false, string.Empty));
                }
            }
            m_UI.GameEnd.gameObject.SetActive(true);
            m_UI.GameEnd.End_Label.GetComponent<TweenAlpha>().ResetToBeginning();
            m_UI.GameEnd.End_Label.GetComponent<TweenPosition>().ResetToBeginning();
            m_UI.GameEnd.End_Label.SetActive(true);
            //For Delay
            yield return new WaitForSeconds(0.5f);
            m_UI.GameEnd.End_Button.GetComponent<UIButton>().enabled = true;
            m_UI.GameEnd.End_Button.SetActive(true);
        }
        yield return null;
    }//Check_Ending_Condition
    /// <summary>
    /// Public entry that starts the ending coroutine, also callable from UI events.
    /// </summary>
    public void Ending()
    {
        StartCoroutine(Ending_C());
    }//Ending
    #endregion
    #region Talk
    /// <summary>
    /// Click handler for a character's talk button. It records the speaker, greys and disables that
    /// button, and starts the conversation from its "Start" row. The counter is decremented even
    /// for a name that matches no case, and then talkPeople keeps its previous value.
    /// </summary>
    public void Result_Day_Talk(string select_Character_Name)
    {
        Closing_PlayIdx = "Start";
        talkPeople_Count--;
        m_UI.Closing.Tutorial.SetActive(false);
        switch (select_Character_Name)
        {
            case "Brian":
                talkPeople = "Brian";
                m_UI.Closing.ButtonList[0].SetActive(false);
                m_UI.Closing.SpriteList[0].color = Color.gray;
                break;
            case "Belle":
                talkPeople = "Belle";
                m_UI.Closing.ButtonList[1].SetActive(false);
                m_UI.Closing.SpriteList[1].color = Color.gray;
                break;
            case "Alan":
                talkPeople = "Alan";
                m_UI.Closing.ButtonList[2].SetActive(false);
                m_UI.Closing.SpriteList[2].color = Color.gray;
                break;
        }
        m_UI.Closing.TextLabel.gameObject.SetActive(false);
        Next_Result_Day_Talk();
    }
    /// <summary>
    /// Advances the conversation by one row, typically from the typewriter/next button.
    /// </summary>
    public void Next_Result_Day_Talk()
    {
        StartCoroutine(Next_Result_Day_Talk_C());
    }
    /// <summary>
    /// Plays one scenario row of the current closing conversation and moves Closing_PlayIdx to the
    /// row's Next_talk_idx, so the next call continues the chain. A row's Position decides where
    /// its text appears, and its Close field decides what is dismissed afterward.
    /// </summary>
    private System.Collections.IEnumerator Next_Result_Day_Talk_C()
    {
        Scenario_CloseData close_Data = null;
        Close_Decision_Switch = false;
        m_UI.Closing.Day_Closing_Talk.SetActive(true);
        m_UI.Closing.Next_Closing_Button.SetActive(false);
        m_UI.Closing.Next_Day_Button.SetActive(false);
        // The loop stops at the first row matching the day, the current talk index and the speaker
        // whose entry condition holds. A row that fails the day, index or speaker test resets
        // close_Data to null, so when the scan ends on such a row the coroutine stops and nothing
        // is shown.
        for (int i = 0; i < this.m_DataLoad.scenario_Close.dataArray.Length; i++)
        {
            close_Data = this.m_DataLoad.scenario_Close.dataArray[i];
            if (close_Data.Day == (Stage_PlayIdx + 1) && close_Data.Talk_idx == Closing_PlayIdx && close_Data.Select_character == talkPeople)
            {
                if(close_Data.Condition_enter == "-")
                {
                    break;
                }
                else if(m_Player_Stat.Find_Key(close_Data.Condition_enter) == close_Data.Condition_enter_value)
                {
                    break;
                }
            }
            else
            {
                close_Data = null;
            }
        }
        if (close_Data == null)
        {
            yield break;
        }
        // A conversation's first row hides both portraits so each talk starts with a clean stage.
        if (close_Data.Talk_idx == "Start")
        {
            this.m_UI.Closing.LeftSide.gameObject.SetActive(false);
            this.m_UI.Closing.RightSide.gameObject.SetActive(false);
        }
        switch (close_Data.Position)
        {
            case "Left":
                this.m_UI.Closing.LeftSide.atlas = FindAtlas(close_Data.Character_atlas);
                // A "-" sprite name means no portrait. The "Dot" sprite with a different colour
                // fills the slot, and the fade-in below is skipped.
                if (close_Data.Character_spritename == "-")
                {
                    this.m_UI.Closing.LeftSide.spriteName = "Dot";
                    this.m_UI.Closing.LeftSide.color = GeneralClass.HexToColor("FFFFFF01");
                    this.m_UI.Closing.LeftSide.MakePixelPerfect();
                }
                else
                {
                    this.m_UI.Closing.LeftSide.spriteName = close_Data.Character_spritename;
                    this.m_UI.Closing.LeftSide.color = GeneralClass.HexToColor("FFFFFFFF");
                    this.m_UI.Closing.LeftSide.MakePixelPerfect();
                }
                m_UI.Closing.CharacterName.text = Translate_Text(close_Data.Character_name);
                m_UI.Closing.CharacterName.transform.localPosition = new Vector3(-356f, 101f, 0f);
                // A newly appearing portrait fades in first. The text stays hidden for the
                // half-second pause and the one-second fade so it appears only after the portrait
                // is visible.
                if (!this.m_UI.Closing.LeftSide.gameObject.activeSelf && close_Data.Character_spritename != "-")
                {
                    m_UI.Closing.TextLabel.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.5f);
                    this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().from = 0f;
                    this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().to = 1f;
                    this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().ResetToBeginning();
                    this.m_UI.Closing.LeftSide.gameObject.SetActive(true);
                    yield return new WaitForSeconds(1f);
                }
                m_UI.Closing.TextLabel.gameObject.SetActive(true);
                m_UI.Closing.TextLabel.text = Translate_Text(close_Data.Ko);
                m_UI.Closing.TextLabel.GetComponent<TypewriterEffect>().ResetToBeginning();
                // The other visible portrait is greyed to mark which side is speaking.
                if (this.m_UI.Closing.RightSide.gameObject.activeSelf)
                {
                    this.m_UI.Closing.RightSide.color = Color.gray;
                }
                break;
            case "Right":
                this.m_UI.Closing.RightSide.atlas = FindAtlas(close_Data.Character_atlas);
                if(close_Data.Character_spritename == "-")
                {
                    this.m_UI.Closing.RightSide.spriteName = "Dot";
                    this.m_UI.Closing.RightSide.color = GeneralClass.HexToColor("FFFFFF01");
                    this.m_UI.Closing.RightSide.MakePixelPerfect();
                }
                else
                {
                    this.m_UI.Closing.RightSide.spriteName = close_Data.Character_spritename;
                    this.m_UI.Closing.RightSide.color = GeneralClass.HexToColor("FFFFFFFF");
                    this.m_UI.Closing.RightSide.MakePixelPerfect();
                }
                this.m_UI.Closing.CharacterName.text = Translate_Text(close_Data.Character_name);
                this.m_UI.Closing.CharacterName.transform.localPosition = new Vector3(286f, 101f, 0f);
                if (!this.m_UI.Closing.RightSide.gameObject.activeSelf && close_Data.Character_spritename != "-")
                {
                    this.m_UI.Closing.TextLabel.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.5f);
                    this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().from = 0f;
                    this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().to = 1f;
                    this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().ResetToBeginning();
                    this.m_UI.Closing.RightSide.gameObject.SetActive(true);
                    yield return new WaitForSeconds(1f);
                }
                this.m_UI.Closing.TextLabel.gameObject.SetActive(true);
                this.m_UI.Closing.TextLabel.text = Translate_Text(close_Data.Ko);
                this.m_UI.Closing.TextLabel.GetComponent<TypewriterEffect>().ResetToBeginning();
                if (this.m_UI.Closing.LeftSide.gameObject.activeSelf)
                {
                    this.m_UI.Closing.LeftSide.color = Color.gray;
                }
                break;
            // Event_00 shows a popup with its own sprite and translated text. Event_01 only slides
            // its panel in.
            case "Event_00":
                m_UI.Closing.EventList[0].GetComponent<TweenPosition>().ResetToBeginning();
                m_UI.Closing.EventList[0].GetComponentInChildren<UISprite>().spriteName = close_Data.Character_spritename;
                m_UI.Closing.EventList[0].GetComponentInChildren<UILabel>().text = Translate_Text(close_Data.Ko);
                m_UI.Closing.EventList[0].SetActive(true);
                break;
            case "Event_01":
                m_UI.Closing.EventList[1].GetComponent<TweenPosition>().ResetToBeginning();
                m_UI.Closing.EventList[1].SetActive(true);
                break;
        }
        Effect_Sound_Play(close_Data.Sf_play, -1);
        // The chain position is updated before any waits in the close step below, so the next row
        // is already selected.
        Closing_PlayIdx = close_Data.Next_talk_idx;
        // A decision row stores itself in temp_close_Data and shows one button per answer. The
        // answer count must not exceed Decision_ButtonList and Decision_UILabelList, or the
        // indexing throws. The panel itself opens only through Result_Decision_Set.
        if (close_Data.Decision == 1)
        {
            Close_Decision_Switch = true;
            temp_close_Data = close_Data;
            for (int i = 0; i < this.m_UI.Openning.Decision_ButtonList.Length; i++)
            {
                m_UI.Closing.Decision_ButtonList[i].SetActive(false);
            }
            for (int i = 0; i < close_Data.Answer.Length; i++)
            {
                m_UI.Closing.Decision_ButtonList[i].SetActive(true);
                m_UI.Closing.Decision_UILabelList[i].text = Translate_Text(close_Data.Answer[i]);
            }
        }
        else
        {
            for (int i = 0; i < this.m_UI.Openning.Decision_ButtonList.Length; i++)
            {
                m_UI.Closing.Decision_ButtonList[i].SetActive(false);
            }
        }
        // Close runs after the row is shown. Left and Right fade the portrait out over one second,
        // with the next button hidden so the player cannot advance mid-fade. Event closes hide the
        // popup, and "Finish" ends the conversation.
        switch (close_Data.Close)
        {
            case "Right":
                m_UI.Closing.TextLabel.gameObject.SetActive(false);
                this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().from = 1f;
                this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().to = 0f;
                this.m_UI.Closing.RightSide.GetComponent<TweenAlpha>().ResetToBeginning();
                m_UI.Closing.TypeWrite_Button.SetActive(false);
                yield return new WaitForSeconds(1f);
                m_UI.Closing.TypeWrite_Button.SetActive(true);
                this.m_UI.Closing.RightSide.gameObject.SetActive(false);
                break;
            case "Left":
                m_UI.Closing.TextLabel.gameObject.SetActive(false);
                this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().from = 1f;
                this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().to = 0f;
                this.m_UI.Closing.LeftSide.GetComponent<TweenAlpha>().ResetToBeginning();
                m_UI.Closing.TypeWrite_Button.SetActive(false);
                yield return new WaitForSeconds(1f);
                m_UI.Closing.TypeWrite_Button.SetActive(true);
                this.m_UI.Closing.LeftSide.gameObject.SetActive(false);
                break;
            case "Event_00":
                this.m_UI.Closing.EventList[0].SetActive(false);
                m_UI.Closing.TypeWrite_Button.SetActive(true);
                break;
            case "Event_01":
                this.m_UI.Closing.EventList[1].SetActive(false);
                m_UI.Closing.TypeWrite_Button.SetActive(true);
                break;
            case "Finish":
                this.m_UI.Closing.Day_Closing_Talk.SetActive(false);
                m_UI.Closing.TypeWrite_Button.SetActive(false);
                // After the last conversation is finished, or at any time in a save that has
                // already cleared the game, the next-day button comes back.
                if (talkPeople_Count <= 0)
                {
                    this.m_UI.Closing.Next_Day_Button.SetActive(true);
                }
                if(m_Play_Save_Data.Game_Clear)
                {
                    this.m_UI.Closing.Next_Day_Button.SetActive(true);
                }
                break;
            default:
                m_UI.Closing.TypeWrite_Button.SetActive(true);
                break;
        }
        yield return null;
    }
    /// <summary>
    /// Opens the decision panel only when the row just played was a decision row, as flagged by
    /// Close_Decision_Switch in Next_Result_Day_Talk_C.
    /// </summary>
    public void Result_Decision_Set()
    {
        if(Close_Decision_Switch)
        {
            this.m_UI.Closing.Decision.SetActive(true);
        }
    }
    #endregion
}
