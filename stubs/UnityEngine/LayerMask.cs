// Plain stand-in for the Unity engine's LayerMask, with the project's layer table (the engine's
// built-in layers, then the game's own from 8 on).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "GROUND", "ENEMY", "ENEMY_BULLET", "PLAYER", "PLAYER_BULLET", "ARMOR_TOP", "ARMOR_FRONT", "CEILING",
            "CEILING_COLLIDER", "CHECKPOINT", "FORCE_FIELD", "GUN_BLADE", "MAGNETIC", "DESTROYED_OBJECT", "ITEMS"
        };

        public int value { get; set; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < Names.Length ? Names[layer] : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }
}
