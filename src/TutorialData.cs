/*
 * Row payload for a tutorial page: an image, its text and a default 200 by 200 size.
 */
using UnityEngine;

public class TutorialData
{

    // Cell types available
    public class TutorialCellData:TutorialData
    {
        public string _imageUrl;
        public string _infoText;
        public Vector2 _imageDimensions = new Vector2(200f,200f);
    }
}
