// Stand-in for Unity: LayerMask, a bit mask of layers, with the project's layer names in a fixed table.
namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layers by number; unnamed layers are null.
        private static readonly string[] Names = BuildNames();

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = default(LayerMask);
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The number of the layer with that name, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < Names.Length; i++)
            {
                if (Names[i] != null && Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The name of the layer, or an empty string for an unnamed one.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= Names.Length)
            {
                return string.Empty;
            }
            return Names[layer] ?? string.Empty;
        }

        private static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            string[] game =
            {
                "Players", "Platforms", "Entities", "Enemy", "EnemyNoCollision", "Zombie", "Barrier", "IgnoreBarrier",
                "BehindArt", "PixelRevealable", "PixelRevealed", "PlayerSubObjects", "ScreenToWorld", "UILayer"
            };
            for (int i = 0; i < game.Length; i++)
            {
                names[8 + i] = game[i];
            }
            return names;
        }
    }
}
