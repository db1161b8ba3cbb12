/*
 * Hands the player's view either the basic scarf, for id 0, or the colored scarf after giving its
 * trails the texture at scarfSprites[scarfId]. As a result scarfSprites[0] is never read here, and
 * any other id must be a valid index into that array.
 */
using System;
using H.Games.Ski2D.Gameplay.Characters.Player;
using UnityEngine;

namespace H.Games.Ski2D.Prefabs.Items
{
    [Serializable]
    public class ScarfPrefabs
    {
        [SerializeField]
        private GameObject basicScarf;
        [SerializeField]
        private GameObject coloredScarf;
        public ScarfSprite[] scarfSprites;

        public void SetScarf(int scarfId, PlayerBehaviour player)
        {
            if (scarfId == 0)
            {
                player.view.SetScarf(basicScarf);
            }
            else
            {
                TrailRenderer[] trails = coloredScarf.GetComponentsInChildren<TrailRenderer>();
                foreach (TrailRenderer trail in trails)
                {
                    // Writing to sharedMaterial changes the material asset itself, so every
                    // renderer using that material shows the new texture.
                    trail.sharedMaterial.mainTexture = scarfSprites[scarfId].texture;
                }
                player.view.SetScarf(coloredScarf);
            }
        }

        [Serializable]
        public class ScarfSprite
        {
            public Texture2D texture;
        }
    }
}
