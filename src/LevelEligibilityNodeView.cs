using System;
using UnityEngine;

/// <summary>
/// The gate shown on a level node whose lock condition has not passed: the time left and the
/// friends needed; a tap explains how to open it.
/// </summary>
public class LevelEligibilityNodeView : MonoBehaviour
{
    public void SetUp(MapTemplateLockCondition lockCondition)
    {
        throw new NotImplementedException();
    }

    public void HandleOnClick()
    {
        throw new NotImplementedException();
    }
}
