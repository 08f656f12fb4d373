/*
 * Achievement entry that passes the enum ID's name to the base constructor while also keeping the
 * typed enum value.
 */
using System;

[System.Serializable]
public class SOLRALIOAchievementInfo : LORNETIAAchievementInfo
{
    public SOLRALIOAchievementID 	solralioAchievementID;
	
    public SOLRALIOAchievementInfo(SOLRALIOAchievementID id, string desc, int targetprogress) : base(id.ToString(), desc, targetprogress)
    {
        solralioAchievementID = id;
    }
}
