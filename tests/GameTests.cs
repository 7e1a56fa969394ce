/*
 * xUnit tests that put the control center on a new GameObject and drive it through Host's player
 * loop. They check UI text and visibility, the contents of Save.json and the Host.Calls log of
 * sounds, music and ad requests. The helpers Start_Game, End_Day, Game_Over and Evening chain the
 * usual steps: start on a chosen day, let the timer run out, open the result and wait for its
 * coroutines. Host and Application settings are static and shared, so parallel test runs are
 * turned off.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts an empty scene with the control center and plays it through the player loop.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own random save folder.
    /// Repeated Start_Game calls within one test share that folder and read back what the previous
    /// game saved.
    /// </summary>
    private readonly string save = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    /// <summary>
    /// Day and mode are set before Host.Run so that Start's Reset_Continue uses them, but a save
    /// already in the folder overrides the Day. Ad_Version is off, so no ad reaches Host.Calls
    /// unless a test turns it on.
    /// </summary>
    private GameManager_ControlCenter Start_Game(int day, Game_Mode mode = Game_Mode.Normal)
    {
        Host.Reset();
        Application.persistentDataPath = save;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameManager_ControlCenter game = new GameObject("GameManager").AddComponent<GameManager_ControlCenter>();
        game.m_Player_Stat.Day = day;
        game.m_Game_Mode = mode;
        game.Ad_Version = false;
        Host.Run(0.05f);
        return game;
    }

    // Plays the day to its end, then the result screen comes in.
    private static void End_Day(GameManager_ControlCenter game, int pass, bool met)
    {
        // When met is true, the day's count is set exactly to the target, e.g. 3 for a day needing
        // 3; otherwise it stays 0.
        game.m_Day_Stat.People_Pass = pass;
        game.m_Day_Stat.Need_People = met ? game.Need_People : 0;
        // Running one second past the timer lets Update end the day and bring in the result
        // screen.
        Host.Run(game.Time_Left_Enemy + 1.05f);
    }

    /// <summary>
    /// Four people passed but the target was missed, so the day fails. The 1.6 seconds cover the
    /// ending's 1 and 0.5 second waits, so the End button is showing.
    /// </summary>
    private GameManager_ControlCenter Game_Over(int day)
    {
        GameManager_ControlCenter game = Start_Game(day);
        End_Day(game, 4, false);
        game.Result_Day();
        Host.Run(1.6f);
        return game;
    }

    private static string Save_Text()
    {
        // The assertions match JSON substrings such as "Day":1, which relies on JsonUtility
        // writing compact JSON.
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, "Save.json"));
    }

    /// <summary>
    /// Row 0 starts with a full timer, a target of 2 and no supervisor; row 1 starts at 0.8 with a
    /// target of 3 and the supervisor icon.
    /// </summary>
    [Fact]
    public void Start_Sets_Up_The_Day_From_Its_Row()
    {
        GameManager_ControlCenter game = Start_Game(0);
        Assert.Equal(1f, game.m_UI.Timer.value, 3);
        Assert.Equal("0/2", game.m_UI.People_Need_Label.text);
        Assert.False(game.QuestList[2].activeSelf);
        Assert.False(game.m_UI.Ingame_Tutorial.Supervisor_Icon.activeSelf);

        game = Start_Game(1);
        Assert.Equal(0.8f, game.m_UI.Timer.value, 3);
        Assert.Equal("0/3", game.m_UI.People_Need_Label.text);
        Assert.True(game.m_UI.Ingame_Tutorial.Supervisor_Icon.activeSelf);
    }

    /// <summary>
    /// With 4 passed and the target met, the result shows "5 +1", a bonus of 4 and the pass stamp.
    /// The stamp sound comes only after two more seconds, so Host.Calls is empty at first. An unmet
    /// day with nobody passed hides the bonus and gets the fail stamp.
    /// </summary>
    [Fact]
    public void Day_End_Shows_The_Result_And_Stamps_It()
    {
        GameManager_ControlCenter game = Start_Game(1);
        End_Day(game, 4, true);
        UI_Result_Day result = game.m_UI.Result_Day;
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal("4", result.Info_People_Pass.text);
        Assert.Equal("5 +1", result.Info_Left.text);
        Assert.Equal("Bonus : 4", result.Info_Bonus.text);
        Assert.Equal("3/3", result.Info_Need.text);
        Assert.Equal("UI_Stamp_Pass", result.Stamp.GetComponent<UISprite>().spriteName);
        Assert.Empty(Host.Calls);
        Host.Run(2f);
        Assert.Equal(new[] { "sound SE_Stamp" }, Host.Calls);

        game = Start_Game(0);
        End_Day(game, 0, false);
        Assert.Equal("5", game.m_UI.Result_Day.Info_Left.text);
        Assert.False(game.m_UI.Result_Day.Info_Bonus.gameObject.activeSelf);
        Assert.Equal("UI_Stamp_Fail", game.m_UI.Result_Day.Stamp.GetComponent<UISprite>().spriteName);
    }

    /// <summary>
    /// A missed target ends on ed_1 and stores 7 in the save's Game_ClearList. Starting again in
    /// the same folder with People 0 ends on ed_2 and adds 8. The End button appears 0.5 seconds
    /// after the label.
    /// </summary>
    [Fact]
    public void Failed_Day_Ends_The_Game_By_Its_Reason()
    {
        GameManager_ControlCenter game = Start_Game(2);
        End_Day(game, 4, false);
        game.Result_Day();
        Host.Run(1.05f);
        Assert.Equal("ed_1", game.m_UI.GameEnd.BG_Sprite.spriteName);
        Assert.True(game.m_UI.GameEnd.End_Label.activeSelf);
        Assert.False(game.m_UI.GameEnd.End_Button.activeSelf);
        Host.Run(0.5f);
        Assert.True(game.m_UI.GameEnd.End_Button.activeSelf);
        Assert.Contains("\"Game_ClearList\":[7]", Save_Text());

        game = Start_Game(2);
        game.m_Player_Stat.People = 0;
        End_Day(game, 0, true);
        game.Result_Day();
        Host.Run(1.05f);
        Assert.Equal("ed_2", game.m_UI.GameEnd.BG_Sprite.spriteName);
        Assert.Contains("\"Game_ClearList\":[7,8]", Save_Text());
    }

    /// <summary>
    /// Running the button's onClick calls Reset_Continue: the panels close, People is 5 and the
    /// state is back to Ingame.
    /// </summary>
    [Fact]
    public void End_Button_Starts_The_Day_Again_From_The_Save()
    {
        GameManager_ControlCenter game = Game_Over(2);
        EventDelegate.Execute(game.m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick);
        Assert.False(game.m_UI.GameEnd.gameObject.activeSelf);
        Assert.False(game.m_UI.Result_Day.gameObject.activeSelf);
        Assert.Equal(5, game.m_Player_Stat.People);
        Assert.Equal(Game_State.Ingame, game.m_Game_State);
    }

    /// <summary>
    /// The save from a game over on day 3 overrides the day 0 passed in, so the second start
    /// resumes row 3 with a target of 4.
    /// </summary>
    [Fact]
    public void A_Second_Start_Continues_From_The_Saved_Day()
    {
        Game_Over(3);
        GameManager_ControlCenter game = Start_Game(0);
        Assert.Equal(3, game.Stage_PlayIdx);
        Assert.Equal("0/4", game.m_UI.People_Need_Label.text);
    }

    /// <summary>
    /// From day five with Ad_Version on, an offline result shows Connect_Internet and requests
    /// nothing. Once online, Connect_Internet plays the rewardedVideo ad and logs ADview_1. With
    /// Game_Clear set, no ad follows until Day is set to 5 again, and that view logs ADview_2.
    /// </summary>
    [Fact]
    public void Ads_Play_From_Day_Five_When_There_Is_Network()
    {
        GameManager_ControlCenter game = Start_Game(5);
        game.Ad_Version = true;
        End_Day(game, 0, false);
        Application.internetReachability = NetworkReachability.NotReachable;
        game.Result_Day();
        Assert.True(game.m_UI.Result_Day.Connect_Internet.activeSelf);
        Assert.Empty(Host.Calls);

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        game.Connect_Internet();
        Assert.Equal(new[] { "ad rewardedVideo", "adbrix ADview_1" }, Host.Calls);
        Assert.False(game.m_UI.Result_Day.Connect_Internet.activeSelf);
        Host.Run(1.05f);
        Assert.True(game.m_UI.GameEnd.gameObject.activeSelf);

        Host.Calls.Clear();
        game.Game_Clear = true;
        game.Result_Day();
        Assert.Empty(Host.Calls);
        game.m_Player_Stat.Day = 5;
        game.Result_Day();
        Assert.Equal(new[] { "ad rewardedVideo", "adbrix ADview_2" }, Host.Calls);
    }

    /// <summary>
    /// Clearing day 0 swaps the play view for the evening panel. Clearing day 5, the last, shows
    /// ed_0 and saves Day 0 with Game_Clear true, and the End button restarts at index 0 while
    /// keeping the clear flag.
    /// </summary>
    [Fact]
    public void Cleared_Day_Goes_To_The_Evening_And_The_Last_Clears_The_Game()
    {
        GameManager_ControlCenter game = Start_Game(0);
        End_Day(game, 0, true);
        game.Result_Day();
        Host.Run(1.05f);
        Assert.True(game.m_UI.Closing.gameObject.activeSelf);
        Assert.False(game.m_UI.Ingame.activeSelf);

        game = Start_Game(5);
        End_Day(game, 0, true);
        game.Result_Day();
        Host.Run(1.6f);
        Assert.Equal("ed_0", game.m_UI.GameEnd.BG_Sprite.spriteName);
        Assert.True(game.m_UI.GameEnd.End_Button.activeSelf);
        Assert.Contains("\"Day\":0", Save_Text());
        Assert.Contains("\"Game_Clear\":true", Save_Text());
        EventDelegate.Execute(game.m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick);
        Assert.Equal(0, game.Stage_PlayIdx);
        Assert.True(game.m_Play_Save_Data.Game_Clear);
    }

    /// <summary>
    /// Each evening starts from a cleared day 0 with the given Tutorial value and is checked 1.05
    /// seconds after the result.
    /// </summary>
    private GameManager_ControlCenter Evening(int tutorial)
    {
        GameManager_ControlCenter game = Start_Game(0);
        game.m_Player_Stat.Tutorial = tutorial;
        End_Day(game, 0, true);
        game.Result_Day();
        Host.Run(1.05f);
        return game;
    }

    /// <summary>
    /// Tutorial 70 shows the evening tutorial, moves the value to 71, plays BG_0 and lists a third
    /// character while the next-day button stays hidden. Tutorial 0 lists only the first two
    /// characters.
    /// </summary>
    [Fact]
    public void Evening_Lists_Who_Has_A_Talk_That_Day()
    {
        GameManager_ControlCenter game = Evening(70);
        UI_Closing closing = game.m_UI.Closing;
        Assert.Contains("music BG_0", Host.Calls);
        Assert.True(closing.Tutorial.activeSelf);
        Assert.Equal(71, game.m_Player_Stat.Tutorial);
        Assert.True(closing.ButtonList[2].activeSelf);
        Assert.Equal(Color.white, closing.SpriteList[2].color);
        Assert.False(closing.Next_Day_Button.activeSelf);

        closing = Evening(0).m_UI.Closing;
        Assert.False(closing.Tutorial.activeSelf);
        Assert.True(closing.ButtonList[0].activeSelf && closing.ButtonList[1].activeSelf);
        Assert.False(closing.ButtonList[2].activeSelf);
        Assert.False(closing.SpriteList[2].gameObject.activeSelf);
    }

    /// <summary>
    /// Steps through two talks. Brian's goes through his line, a radio event with its sound, a
    /// decision and a faded Dot portrait at alpha 1/255. Belle's talk then ends on its closing
    /// line, which brings up the Next_Day_Button.
    /// </summary>
    [Fact]
    public void Talks_Show_Their_Lines_Then_The_Next_Day_Button()
    {
        GameManager_ControlCenter game = Evening(0);
        UI_Closing closing = game.m_UI.Closing;
        game.Result_Day_Talk("Brian");
        Host.Run(1.5f);
        Assert.Equal("Brian_0", closing.LeftSide.spriteName);
        Assert.Equal("Brian", closing.CharacterName.text);
        Assert.Equal("We made it through another day.", closing.TextLabel.text);
        Host.Calls.Clear();
        game.Next_Result_Day_Talk();
        Assert.Equal("Event_Radio", closing.EventList[0].GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("A voice comes from the radio.", closing.EventList[0].GetComponentInChildren<UILabel>().text);
        Assert.Equal(new[] { "sound SE_Radio" }, Host.Calls);
        // Result_Decision_Set does nothing until the talk has reached the decision step.
        game.Result_Decision_Set();
        Assert.False(closing.Decision.activeSelf);
        game.Next_Result_Day_Talk();
        Assert.False(closing.EventList[0].activeSelf);
        Assert.Equal("Keep it shut", closing.Decision_UILabelList[1].text);
        Assert.True(closing.Decision_ButtonList[1].activeSelf);
        game.Result_Decision_Set();
        Assert.True(closing.Decision.activeSelf);
        Host.Run(1f);
        game.Next_Result_Day_Talk();
        Assert.Equal("Dot", closing.RightSide.spriteName);
        Assert.Equal(1 / 255f, closing.RightSide.color.a, 4);
        Assert.Equal("...", closing.TextLabel.text);
        Assert.False(closing.Day_Closing_Talk.activeSelf);
        Assert.False(closing.Next_Day_Button.activeSelf);

        game.Result_Day_Talk("Belle");
        Host.Run(1.5f);
        Assert.Equal("Belle_0", closing.RightSide.spriteName);
        game.Next_Result_Day_Talk();
        Assert.True(closing.EventList[1].activeSelf);
        Host.Run(1f);
        Assert.False(closing.RightSide.gameObject.activeSelf);
        game.Next_Result_Day_Talk();
        Assert.False(closing.EventList[1].activeSelf);
        game.Next_Result_Day_Talk();
        Assert.Equal("See you tomorrow.", closing.TextLabel.text);
        Assert.True(closing.Next_Day_Button.activeSelf);
    }

    /// <summary>
    /// Next_Day saves Day 1, closes the evening and shows row 1's target of 3.
    /// </summary>
    [Fact]
    public void Next_Day_Saves_And_Starts_The_Next_Row()
    {
        GameManager_ControlCenter game = Evening(0);
        game.Next_Day();
        Assert.Contains("\"Day\":1", Save_Text());
        Assert.False(game.m_UI.Closing.gameObject.activeSelf);
        Assert.True(game.m_UI.Ingame.activeSelf);
        Assert.Equal("0/3", game.m_UI.People_Need_Label.text);
    }

    /// <summary>
    /// Clearing stage index 3 moves to 4, which casts to the broken clock event, with a timer
    /// starting at 0.7.
    /// </summary>
    [Fact]
    public void Infinity_Stage_Five_Has_The_Broken_Clock()
    {
        GameManager_ControlCenter game = Start_Game(0, Game_Mode.Infinity);
        game.Infinity_Stage_PlayIdx = 3;
        End_Day(game, 0, true);
        game.Result_Day();
        Host.Run(1.05f);
        Assert.Equal(4, game.Infinity_Stage_PlayIdx);
        Assert.Equal(Infinity_Event.Idx_4_brokenClock, game.m_Infinity_Event);
        Assert.Equal(0.7f, game.m_UI.Timer.value, 3);
        Assert.False(game.m_UI.Result_Day.gameObject.activeSelf);
    }

    /// <summary>
    /// Stage index 2 with 4 passed scores 4 + 6*2 + 2*5 = 26 against the shown best of 9, and a
    /// continue is offered. Offline brings the prompt; online plays the ad, and even its Failed
    /// result continues to stage 3.
    /// </summary>
    [Fact]
    public void Infinity_Failed_Stage_Scores_And_Offers_A_Continue()
    {
        GameManager_ControlCenter game = Start_Game(0, Game_Mode.Infinity);
        game.Infinity_Honor = 9;
        game.Infinity_Stage_PlayIdx = 2;
        End_Day(game, 4, false);
        UI_Result_Day result = game.m_UI.Result_Day;
        Assert.Equal("9", result.Info_Honor.text);
        Assert.Equal(4 + 6 * 2 + 2 * 5, game.Infinity_Score);
        Assert.Equal("26", result.Infinity_Score.GetComponent<UILabel>().text);
        Assert.True(result.Continue_AD.activeSelf);

        Application.internetReachability = NetworkReachability.NotReachable;
        game.Continue_AD();
        Assert.True(result.Connect_Internet_Continue.activeSelf);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        game.Continue_AD();
        Assert.Equal(new[] { "ad rewardedVideo" }, Host.Calls);
        Assert.True(game.check_Continue);
        Host.Run(1.05f);
        Assert.Equal(3, game.Infinity_Stage_PlayIdx);

        // A second failure in the same run offers no continue, because check_Continue is still
        // set.
        End_Day(game, 0, false);
        Assert.False(result.Continue_AD.activeSelf);
    }

    /// <summary>
    /// A failed run at stage index 2 with nobody passed scores 20, which becomes the saved best.
    /// The End button zeroes the score and stage, and a later failed run leaves the best at 20.
    /// </summary>
    [Fact]
    public void Infinity_Run_Ends_Keeping_The_Best_Score()
    {
        GameManager_ControlCenter game = Start_Game(0, Game_Mode.Infinity);
        game.Infinity_Stage_PlayIdx = 2;
        End_Day(game, 0, false);
        game.Result_Day();
        Host.Run(1.6f);
        Assert.Equal(20, game.Infinity_Honor);
        Assert.Contains("\"Infinity_Honor\":20", Save_Text());
        Assert.True(game.m_UI.GameEnd.End_Button.activeSelf);
        EventDelegate.Execute(game.m_UI.GameEnd.End_Button.GetComponent<UIButton>().onClick);
        Assert.Equal(0, game.Infinity_Score + game.Infinity_Stage_PlayIdx);
        Assert.False(game.m_UI.GameEnd.gameObject.activeSelf);

        End_Day(game, 0, false);
        game.Result_Day();
        Host.Run(1.05f);
        Assert.Equal(20, game.Infinity_Honor);
    }
}
