using UnityEngine;

/// <summary>
/// The score-multiplier missions, loaded from Resources "Missions": groups in order, each with its
/// missions (progress key, objective, kind and I2 term).
/// </summary>
public class MissionData : ScriptableObject
{
    public Missions.Group[] groups;
}
