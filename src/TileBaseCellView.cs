/*
 * Base tile that keeps the TileData last passed to SetData.
 */
using UnityEngine;

public class TileBaseCellView : MonoBehaviour
{
    protected TileData _data;

    public virtual void SetData(TileData data)
    {
        _data = data;
    }
}
