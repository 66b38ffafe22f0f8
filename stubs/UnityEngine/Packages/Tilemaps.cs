// Stand-in for UnityEngine.Tilemaps tile assets: Tile hands its sprite and color to the tilemap asking.
namespace UnityEngine.Tilemaps
{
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
