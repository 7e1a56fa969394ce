/*
 * Groups the references the control center drives: Game_UI holds the panels, and each panel holds
 * its labels, sprites, buttons and objects. The MonoBehaviour panels are components on objects of
 * their own, while the classes marked Serializable are plain parts stored inside their owner. When
 * the host builds the scene, every public field gets a child object named after it, and an array
 * gets one child per preset slot, named like ButtonList[0].
 */
using UnityEngine;

//The scene's UI that the control center drives
[System.Serializable]
public class Game_UI
{
    public TweenAlpha EnterPart;
    public UI_Result_Day Result_Day;
    public UI_Closing Closing;
    public UI_GameEnd GameEnd;
    public UI_Character Character;
    public UI_Ingame_Tutorial Ingame_Tutorial;
    public UI_InfoFly InfoFly;
    public UI_Result Result;
    public UI_Openning Openning;
    public UISlider Timer;
    public UILabel People_Need_Label;
    public GameObject Ingame;
}

public class UI_Result_Day : MonoBehaviour
{
    public GameObject Connect_Internet;
    public GameObject Connect_Internet_Continue;
    public GameObject Continue_AD;
    public GameObject Infinity_Score;
    public GameObject Info_Result_Title;
    public UILabel Info_People_Pass;
    public UILabel Info_People_Fail;
    public UILabel Info_Zombie_Pass;
    public UILabel Info_Zombie_Fail;
    public UILabel Info_Left;
    public UILabel Info_Bonus;
    public UILabel Info_Honor;
    public UILabel Info_Need;
    public GameObject Info_Next_Button;
    public GameObject Stamp;
}

public class UI_Closing : MonoBehaviour
{
    public GameObject Tutorial;
    /// <summary>
    /// These preset lengths fix how many children are made: UI_Closing gets three buttons and
    /// sprites but two event objects.
    /// </summary>
    public GameObject[] ButtonList = new GameObject[3];
    public UISprite[] SpriteList = new UISprite[3];
    public GameObject Day_Closing_Talk;
    public UISprite LeftSide;
    public UISprite RightSide;
    public UILabel CharacterName;
    public UILabel TextLabel;
    public GameObject TypeWrite_Button;
    public GameObject Next_Closing_Button;
    public GameObject[] EventList = new GameObject[2];
    public GameObject Decision;
    public GameObject[] Decision_ButtonList = new GameObject[2];
    public UILabel[] Decision_UILabelList = new UILabel[2];
    public GameObject Next_Day_Button;
}

public class UI_GameEnd : MonoBehaviour
{
    public UISprite BG_Sprite;
    public UILabel TextLabel;
    public GameObject End_Label;
    public GameObject End_Button;
}

public class UI_Character : MonoBehaviour
{
    public UILabel m_TalkBox_Label;
}

/// <summary>
/// Not a component, so its objects are placed under the object of the component that holds it.
/// </summary>
[System.Serializable]
public class UI_Ingame_Tutorial
{
    public GameObject Play_Button;
    public GameObject Supervisor_Icon;
    public GameObject Button_Pass;
    public GameObject Button_Stop;
    public GameObject Button_Iron;
    public GameObject Iron_Door;
    public GameObject Ingame_Close;
    public GameObject Ingame_Close_Skip_Button;
}

[System.Serializable]
public class UI_InfoFly
{
    public MonoBehaviour m_Skel;
    public UILabel InfoLabel;
}

[System.Serializable]
public class UI_Result
{
    public GameObject[] EventList = new GameObject[4];
}

[System.Serializable]
public class UI_Openning
{
    public GameObject[] Decision_ButtonList = new GameObject[2];
}
