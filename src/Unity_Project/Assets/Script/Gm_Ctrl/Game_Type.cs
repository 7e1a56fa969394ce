/*
 * Enums and serializable records for the game's state, day and player counters, and the save file
 * that nests Player_Stat and Play_Save_Data beside an honor count.
 */
using System.Collections.Generic;

public enum Game_State
{
    Ingame,
    Result_Day_Judge
}

public enum Game_Mode
{
    Normal,
    Infinity
}

public enum Infinity_Event
{
    Idx_4_brokenClock = 4
}

[System.Serializable]
public class Day_Stat
{
    public int People_Pass;
    public int People_Fail;
    public int Zombie_Pass;
    public int Zombie_Fail;
    public int Need_People;
}

[System.Serializable]
public class Player_Stat
{
    public int People = 5;
    public int Day;
    public int Tutorial;

    /// <summary>
    /// Reads a public field by name and unboxes it as an int, e.g. Find_Key("People") gives 5 on a
    /// new Player_Stat; an unknown name throws.
    /// </summary>
    public int Find_Key(string key)
    {
        return (int)this.GetType().GetField(key).GetValue(this);
    }
}

[System.Serializable]
public class Play_Save_Data
{
    public bool Game_Clear;
    public List<int> Game_ClearList = new List<int>();
}

//What DataSave writes
[System.Serializable]
public class Save_File
{
    public Player_Stat m_Player_Stat;
    public Play_Save_Data m_Play_Save_Data;
    public int Infinity_Honor;
}
