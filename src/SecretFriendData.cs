/*
 * Row payloads for a secret-friend list: the two nested types have identical fields, so only their
 * type tells a row of one from the other. Both default the image to 200 by 200 and carry an id,
 * friend name, info text and match.
 */
using UnityEngine;

public class SecretFriendData {
  // Cell types available
  public class SecretFriendCellData : SecretFriendData {
    public string _id;
    public string _imageUrl;
    public string _friendName;
    public string _matchInfo;
    public Vector2 _imageDimensions = new Vector2(200f, 200f);
    public GFNode.MatchNode _match;
  }

  public class PadderCellData : SecretFriendData {
    public string _id;
    public string _imageUrl;
    public string _friendName;
    public string _matchInfo;
    public Vector2 _imageDimensions = new Vector2(200f, 200f);
    public GFNode.MatchNode _match;
  }
}
