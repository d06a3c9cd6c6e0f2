/// <summary>
/// Row data for one friend tile, keyed by tile id and friend id.
/// </summary>
public class TileData {
    public class TileCellData : TileData {
        public int _tileId;
        public string _friendName;
        public string _imageUrl;
        public long _friendId;
    }
}
