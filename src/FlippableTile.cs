/*
 * A tile whose GetTileData override is empty, so the tile asset's sprite and settings are not
 * copied and tileData stays as the tilemap passed it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class FlippableTile : Tile
{
    public override void RefreshTile(Vector3Int position, ITilemap tilemap)
    {
        base.RefreshTile(position, tilemap);
    }

    public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
    {
    }


}
