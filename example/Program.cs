using UnityEngine;

/// <summary>
/// The start: plays Unity's part, building the game's scenes in code and running frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Boot.Build();
        EngineHost.Step(1f / 30f);
    }
}
