using UnityEngine;

/// <summary>
/// The level's patterns, loaded from Resources "Patterns": per pattern, its items with their lane
/// (-1 left, 0 middle, 1 right) and distance from the pattern's start.
/// </summary>
public class PatternData : ScriptableObject
{
    public PatternSystem.Pattern[] patterns;
}
