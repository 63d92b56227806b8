using UnityEngine;

/// <summary>
/// Base of the board assets that the rules collect when they leave the board: piece types, piece
/// modifications, behaviour modifications and special combinations (see GameRule.OnHarvest).
/// </summary>
public class Harvestable : ScriptableObject
{
}
