/*
 * Row payloads for the match list: a MatchCellData holds one match and its display values, and a
 * MatchHeaderData names a section.
 */
using UnityEngine;

public class MatchData {
  public class MatchCellData : MatchData {
    public string _imageUrl;
    public string _friendName;
    public string _matchInfo;
    public GFNode.MatchNode _match;
    /// <summary>
    /// Defaults to 100 by 100 unless a caller sets it.
    /// </summary>
    public Vector2 _imageDimensions = new Vector2(100f, 100f);
  }

  public class MatchHeaderData : MatchData {
    public string _matchType;
  }
}
