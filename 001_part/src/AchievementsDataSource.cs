using UnityEngine;

[System.Serializable]
public class AchievementInfo
{
    // NOTE: Have to use strings over UI2DSprites as the latter can't get serialized and
    //		 if we would to do that, we'd end up creating new copies each time EnterZoneScreen::activate
    //		 is called to regenerate the achievements UI display.
    public string 				description;
    public AchievementProgressType 	progressType;		// How we are displaying the achievement's progress
    public string				progressText;		// Progress Text display
}

[System.Serializable]
public class AchievementsDataSource : MonoBehaviour 
{
    /// <summary>
    /// One entry per row of the achievements table, in table order; null when no table is
    /// available. Despite the name, it holds unfinished achievements too.
    /// </summary>
    private AchievementInfo[] completedAchievements;
		
    public virtual void Start()
    {
        // Let's fetch our completed achievements so they are
        // in the cache ready for when we query.
        UpdateCompletedAchievements();		
    }
	
    public virtual void UpdateCompletedAchievements()
    {
        // Cleared first, so a missing manager or empty table leaves callers with null rather than
        // the previous list.
        completedAchievements = null;
		
        // Try to grab out the SOLRALIO Achievement Manager and also the LORNETIA Achievement Manager
        SOLRALIOAchievements SOLRALIOAchievementsInstance = SOLRALIOAchievements.GetInstance();
		
        if(SOLRALIOAchievementsInstance != null)
        {
            LORNETIAAchievementInfo[] achievementInfoList = SOLRALIOAchievementsInstance.GetAchievementsTable();
			
            if(achievementInfoList != null && achievementInfoList.Length > 0)
            {
                int numAchievements = achievementInfoList.Length;
				
                // Sized to the whole table, so rows that are not SOLRALIOAchievementInfo stay as null
                // slots and callers must skip nulls.
                completedAchievements = new AchievementInfo[numAchievements];
				
                for(int i = 0; i < numAchievements; ++i)
                {
                    SOLRALIOAchievementInfo thisAchievementInfo = achievementInfoList[i] as SOLRALIOAchievementInfo;
					
                    if(thisAchievementInfo != null)
                    {
                        AchievementInfo toAppend = new AchievementInfo();
						
                        // Copy achievement info
                        toAppend.description = thisAchievementInfo.description;
						
                        // Check if it's been completed
                        if(thisAchievementInfo.targetProgress > 0 && thisAchievementInfo.currentProgress >= thisAchievementInfo.targetProgress)
                        {
                            // A targetProgress of zero or less never counts as done, so such rows
                            // fall through to the progress text below.
                            toAppend.progressType = AchievementProgressType.Check;
                        }
                        else
                        {
                            // Progress of zero or less shows as an empty string, e.g. 0 gives ""
                            // and 120 gives "120".
                            toAppend.progressText = string.Empty + (thisAchievementInfo.currentProgress <= 0 ? string.Empty : (object)thisAchievementInfo.currentProgress);
							
                            // Determine what progress text we need to display
                            switch(thisAchievementInfo.solralioAchievementID)
                            {
                                // Coin achievements get displayed with the coin graphic
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS1:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS2:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS3:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS1:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS2:
                                    toAppend.progressType = AchievementProgressType.Coins;
                                    break;
							
                                // Text based progress
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ENTERALLZONES:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLACHIEVEMENTS:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_UNLOCKEVERYCHARACTER:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_CUTEBUTDANGEROUS:
                                    toAppend.progressType = AchievementProgressType.Text;
                                    // Shows raw counts, e.g. current 3 with target 5 gives "3/5".
                                    toAppend.progressText = string.Empty + thisAchievementInfo.currentProgress + "/" + thisAchievementInfo.targetProgress;
                                    break;
							
                                // BitMask types are unique because we must count the number of bits set.
                                // So, essentially my hack here is to count up all the bits set for the current progress
                                // and then compare that with the target progress
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS:
                                case SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET:
                                    // These ids store progress as bit flags, one bit per item. The
                                    // text counts set bits on each side, e.g. current 0b1011 with
                                    // target 0b1111 gives "3/4". progressType is left at its
                                    // default here.
                                    int currentProgressBits = 0;
                                    int targetProgressBits = 0;
							
                                    // Count num bits set for the current and target progress
                                    for(int j = 0; j < 32; ++j)
                                    {
                                        // Check if bit is set for current progress
                                        if((thisAchievementInfo.currentProgress & (1 << (j % 32))) != 0)
                                            ++currentProgressBits;
								
                                        // Check if bit is set for target progress
                                        if((thisAchievementInfo.targetProgress & (1 << (j % 32))) != 0)
                                            ++targetProgressBits;
                                    }
                                    toAppend.progressText = string.Empty + currentProgressBits + "/" + targetProgressBits;
                                    break;
							
                                // Other ids keep the plain number text built above.
                                default:
                                    toAppend.progressType = AchievementProgressType.Text;
                                    break;
                            }
                        }
				
                        // Insert this achievement in the completed list
                        completedAchievements[i] = toAppend;
                    }
                }
            }
        }
    }
	
    public virtual AchievementInfo[] GetCompletedAchievements()
    {
        // Rebuilds on every call, so each caller gets a freshly allocated array reflecting current
        // progress.
        UpdateCompletedAchievements();
		
        return completedAchievements;
    }
}
