using System;
using System.Collections;

/// <summary>
/// A reward given to the player (an area's completion, a tutorial step, an event's totaliser
/// tier): an amount of one reward type.
/// </summary>
[Serializable]
public class PlayerReward
{
    public PlayerRewardType m_rewardType;
    public int m_rewardValue;

    /// <summary>
    /// Grants the reward. A coroutine, so that it can wait for the world to appear first.
    /// </summary>
    public IEnumerator AwardReward()
    {
        throw new NotImplementedException();
    }
}
