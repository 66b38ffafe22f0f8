/*
 * Picks this tile's sprite at random each time the tilemap asks for tile data, weighting each
 * entry by its probability.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class RandomizedTile : Tile
{
    public RandomSpriteContainer[] sprites;

    public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
    {
        float total = 0;
        for (int i = 0; i < sprites.Length; i++) {
            total += sprites[i].probability;
        }
        // Scaling makes the bands add up to sprites.Length, the range of val. E.g. probabilities 1
        // and 3 give multiplier 0.5 and bands 0 to 0.5 and 0.5 to 2, so a val of 1.2 picks the
        // second sprite.
        float multiplier = sprites.Length/total;
        float val = Random.Range(0f, sprites.Length);
        total = 0;
        bool spriteSet = false;
        for (int i = 0; i < sprites.Length; i++)
        {
            if (val < total + sprites[i].probability * multiplier && val > total)
            {
                tileData.sprite = sprites[i].sprite;
                spriteSet = true;
                break;
            }
            total += sprites[i].probability * multiplier;
        }
        // If val falls in no band, such as exactly 0 or a band edge, the first sprite is used.
        if (!spriteSet)
        {
            tileData.sprite = sprites[0].sprite;
        }
    }

}
