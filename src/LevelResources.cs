using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The art of one level, set in the inspector on LevelManager: ground materials, the foreground
/// decorations and the ground tiles it uses (indexes into ResourcesManager.LevelTiles; empty means
/// any tile).
/// </summary>
[Serializable]
public class LevelResources
{
    public Material GroundTileMaterial;
    public Material GroundTopMaterial;
    public List<GroundDecorationElement> ForegroundElements = new List<GroundDecorationElement>();
    public List<int> TileIndexes = new List<int>();
}
