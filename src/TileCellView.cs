/*
 * Shows one tile's remote profile picture and exposes the tile's typed row data.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileCellView : TileBaseCellView
{
    public RawImage profilePic;

    private TileData.TileCellData rowData;

    private void Start()
    {
        
    }

    public override void SetData(TileData data)
    {
        base.SetData(data);
        rowData = data as TileData.TileCellData;
        // Names the GameObject after the tile id, so id 5 gives "Tile 5".
        this.name = "Tile " + rowData._tileId;

        ImageLoader.Instance.StartLoadRemoteImageIntoRawImage(profilePic, rowData._imageUrl);
    }

    /// <summary>
    /// Returns the typed row data from the last SetData, or null if there was none.
    /// </summary>
    public TileData.TileCellData GetData()
    {
        return this.rowData;
    }

}
