/*
 * IsAchievementUnlocked reports every name as unlocked, whatever is passed. The other methods have
 * empty bodies and do nothing.
 */
using UnityEngine;
using Parse;

public class AchievementController : MonoBehaviour
{
    public bool IsAchievementUnlocked(string name)
    {
        return true;
    }

	public void RequestPlayerStatsInfoFinished()
	{
	}

    public void AddProgressAchievement(string name, int value, bool instantSend)
    {

    }

    public void ResetRequestTime(float time)
    {
    }

    public void DrawGUI()
    {
    }
}
