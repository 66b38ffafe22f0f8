// Stand-in for UnityEngine.Tilemaps: a tilemap keeping the sprite its tiles hand it per cell; Tile hands its sprite and color to the tilemap asking.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, Sprite> sprites = new Dictionary<Vector3Int, Sprite>();

        /// <summary>Puts the tile in the cell: the tile fills in its data, and the cell keeps the sprite.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            var tileData = new TileData();
            tile.GetTileData(position, new ITilemap(), ref tileData);
            sprites[position] = tileData.sprite;
        }

        public Sprite GetSprite(Vector3Int position) => sprites.TryGetValue(position, out var sprite) ? sprite : null;
    }

    public abstract class TileBase : ScriptableObject
    {
        public virtual void RefreshTile(Vector3Int position, ITilemap tilemap) => tilemap.RefreshTile(position);
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
    }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
            tileData.color = color;
        }
    }

    // The tilemap as tiles see it; nothing is drawn, so refreshing does nothing.
    public class ITilemap
    {
        public void RefreshTile(Vector3Int position) { }
    }

    public struct TileData
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
    }
}
