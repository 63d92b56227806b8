using UnityEngine;

// Base of the board assets that the rules collect when they leave the board: piece types, piece
// modifications, behaviour modifications and special combinations (see GameRule.OnHarvest).
public class Harvestable : ScriptableObject
{
}
