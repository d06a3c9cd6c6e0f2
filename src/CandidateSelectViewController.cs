using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal carousel for choosing the hidden friend. Tiles shrink with distance from screen
/// centre, and the centred tile's name is shown.
/// </summary>
public class CandidateSelectViewController : MonoSingleton<CandidateSelectViewController>, IEnhancedScrollerDelegate
{
    private static string _logClass;
    
    private List<SecretFriendData> _data;

    public EnhancedScroller myScroller;
    public EnhancedScrollerCellView charSelectCellViewPrefab;
    public EnhancedScrollerCellView padderCellViewPrefab;
    public Button selectButton;

    public EnhancedScroller.TweenType hScrollerTweenType;
    public float hScrollerTweenTime;

    [SerializeField]
    private float centerTileMaxScale = 0.85f;
    [SerializeField]
    private float padderTileMaxScale = 0.9f;
    [SerializeField]
    private float minTileScale = 0.75f;
    /// <summary>
    /// Fraction of the half-screen on each side within which tiles scale with position; beyond it
    /// the scale is held at the edge value.
    /// </summary>
    private float _cutoffScale = 0.7f;

    // Use this for initialization
    void Start()
    {
        _logClass = GetType().Name;
        
        _data = new List<SecretFriendData>();
        myScroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        myScroller.scrollerSnapped = ScrollerSnapped;
        myScroller.scrollerScrolled = ScrollerScrolled;
        myScroller.scrollerTweeningChanged = ScrollerTweeningChanged;
        SecretFriendCellView.PointerDown += OnPointerDown;
        myScroller.Delegate = this;
        
        selectButton.onClick.RemoveAllListeners();
        selectButton.onClick.AddListener(OnClickSelect);
    }

    void OnDestroy()
    {
        SecretFriendCellView.PointerDown -= OnPointerDown;
    }

    public void LoadData(List<SecretFriendData> charSelectCellViews)
    {
        _data.Clear();
        _data.AddRange(charSelectCellViews);
        myScroller.ReloadData();
        if (_data.Count == 0)
        {
            return;
        }
        
        var centerIndex = _data.Count / 2;

        myScroller.JumpToDataIndex(
            dataIndex: centerIndex,
            normalizedTargetPosition: 0f,
            normalizedTargetCellPosition: 0f,
            loopJumpFastest: false,
            tweenType: hScrollerTweenType,
            tweenTime: hScrollerTweenTime);
        
        // The name is set directly because the jump may not raise a scroll callback above the
        // velocity threshold.
        SetSnappedCellFriendName(centerIndex);
        myScroller.StopSnap();
    }

    public void ClearScroller()
    {
        _data.Clear();
        myScroller.ReloadData();
    }

    #region EnhancedScroller Handlers
    /// <summary>
    /// This tells the scroller the number of rows to generate for the entire scroller.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <returns>
    /// The known number of cells required by this controller. This value
    /// comes from the LoadData method of this controller.
    /// </returns>    
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    /// <summary>
    /// <see cref="EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate.GetCellViewSize"/>
    /// </summary>
    /// <param name="scroller">
    /// <see cref="EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate.GetCellViewSize"/>
    /// </param>
    /// <param name="dataIndex">
    /// <see cref="EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate.GetCellViewSize"/>
    /// </param>
    /// <returns>
    /// <see cref="EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate.GetCellViewSize"/>
    /// </returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Friend tiles and padders get different fractions of the viewport, so the centre tile can
        // be framed between padders.
        if (_data[dataIndex] is SecretFriendData.SecretFriendCellData)
        {
            return myScroller.ScrollRectSize * centerTileMaxScale;
        }
        return myScroller.ScrollRectSize * padderTileMaxScale;
    }

    #region Scroller Callbacks
    /// <summary>
    /// This triggers when the scroller has been snapped to a specific cell index
    /// </summary>
    /// <param name="scroller">The scroller calling the method.</param>
    /// <param name="cellIndex">The index of the scroller the cell was snapped to.</param>
    /// <param name="dataIndex">The index in the data the model that the cell represents.</param>
    private void ScrollerSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex)
    {
        resizeSecretFriendTiles(scroller, scroller.ScrollPosition);

    }

    /// <summary>
    /// This triggers every time the user has scrolled the scroller to a new position.
    /// </summary>
    /// <param name="scroller">The scroller calling the method.</param>
    /// <param name="val">The scroller position data</param>
    /// <param name="scrollPosition">The scrolled position in context of the size of the scroller.</param>
    private void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
    {
        
        // Slow drift is ignored so that near-still snapping does not redo the name and scaling
        // work each frame.
        if (Math.Abs(scroller.LinearVelocity) > 0.05f)
        {
            int centerIndex = GetCenterCellDataIndex(scroller);
            SetSnappedCellFriendName(centerIndex);
            resizeSecretFriendTiles(scroller, scrollPosition);
        }
    }
    
    /// <summary>
    /// This triggers every time the ScrollRect's TweeningChanged event fires, letting us know the
    /// state of the tweening.
    /// </summary>
    /// <param name="scroller">The scroller firing the event.</param>
    /// <param name="isTweening">True if the ScrollRect is in tweening mode.</param>
    private void ScrollerTweeningChanged(EnhancedScroller scroller, bool isTweening)
    {
        if (!isTweening)
        {
            MonoSingleton<Logger>.Instance.Log(_logClass, "ScrollerTweeningChanged# triggered");
            int centerIndex = GetCenterCellDataIndex(scroller);
            SetSnappedCellFriendName(centerIndex);
            resizeSecretFriendTiles(scroller, scroller.ScrollPosition);
        }
    }
    #endregion

    private void resizeSecretFriendTiles(EnhancedScroller scroller, float scrollPosition)
    {
        // Zones use screen pixels, so they match the world-space x of the cells only on a
        // screen-space canvas. With a 1000 px screen and cutoff 0.7, the zones are 150 and 850.
        float windowSize = Screen.width;
        var centerSize = windowSize/2f;
        var leftOverSpace = windowSize - centerSize;
        var leftMarginalZone = centerSize - _cutoffScale * leftOverSpace;
        var rightMarginalZone = centerSize + _cutoffScale*leftOverSpace;
        foreach (Transform cellTrans in scroller.ScrollRect.content.transform)
        {
            if (cellTrans.GetComponent<EnhancedScrollerCellView>() == null)
            {
                continue;
            }
            
            if (cellTrans.position.x <= leftMarginalZone)
            {
                // Past a zone the scale is clamped. With minTileScale 0.75 on a 1000 px screen: 1
                // - 350/1000*0.75 ≈ 0.74.
                float scale = 1f - Math.Abs(centerSize - leftMarginalZone) / windowSize * minTileScale;
                cellTrans.localScale = Vector3.one * scale;
            }
            else if (cellTrans.position.x > leftMarginalZone && cellTrans.position.x < rightMarginalZone)
            {
                // Inside the zones the scale falls off linearly from 1 at the centre.
                float scale = 1f - Math.Abs(centerSize - cellTrans.position.x) / windowSize * minTileScale;
                cellTrans.localScale = Vector3.one * scale;
            }
            else if (cellTrans.position.x >= rightMarginalZone)
            {
                float scale = 1f - Math.Abs(centerSize - rightMarginalZone) / windowSize * minTileScale;
                cellTrans.localScale = Vector3.one * scale;
            }
        }
    }

    /// <summary>
    /// This generates the individual cell views of scrollers that will represent the given data model.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell view</param>
    /// <param name="dataIndex">The index of the data model that represents this cell value</param>
    /// <param name="cellIndex">The index of the cell requested</param>
    /// <returns>An EnhancedScrollerCellView to be given to the scroller for that point in the scroller content.</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        
        SecretFriendBaseView cellView;
        if (_data[dataIndex] is SecretFriendData.SecretFriendCellData)
        {
            cellView = scroller.GetCellView(charSelectCellViewPrefab) as SecretFriendCellView;
            // The name is only a hierarchy label; data binding happens in
            // CellViewVisibilityChanged.
            cellView.name = "[Match Cell] " + (_data[dataIndex] as SecretFriendData.SecretFriendCellData)._friendName;
        }
        else
        {
            cellView = scroller.GetCellView(padderCellViewPrefab) as PadderCellView;
            cellView.name = "[Padder] ";
        }

        return cellView;
    }
    
    /// <summary>
    /// This is the callback from the scroller's CellViewVisibilityChanged callback.
    /// When this fires the cells will be filled in with their data, but only if the cell is visible.
    /// </summary>
    /// <param name="cellView">The cell that changed visibility</param>
    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        var secretFriendCellView = cellView as SecretFriendCellView;
        if (secretFriendCellView != null)
        {
            
            if (cellView.active)
            {
                secretFriendCellView.SetData(_data[cellView.dataIndex]);
            }
            else
            {
                // Reused views drop their image when hidden so they do not show a stale friend.
                secretFriendCellView.ClearImage();
                
            }
        }
    }
    
    private void SetSnappedCellFriendName(int dataIndex)
    {
        var cell = _data[dataIndex] as SecretFriendData.SecretFriendCellData;
        if (cell != null)
        {
            var name = cell._friendName;
            MonoSingleton<CharSelectUI>.Instance.SetFriendName(name);
        }
    }

    private int GetCenterCellDataIndex(EnhancedScroller scroller)
    {
        var startPos = scroller.ScrollPosition;
        var centerPos = startPos + (scroller.ScrollRectSize / 2);
        var cellIndex = scroller.GetCellViewIndexAtPosition(centerPos);
        // The modulo maps the cell index back to a data index when the scroller loops and has more
        // cells than data.
        return cellIndex % scroller.NumberOfCells;
    }
    #endregion

    // Select button clicked
    void OnClickSelect()
    {
        var centerIndex = GetCenterCellDataIndex(myScroller);
        // The centred item must be a friend tile; if a padder is centred, the cast yields null and
        // reading _id throws.
        var chosenCharacter = _data[centerIndex] as SecretFriendData.SecretFriendCellData;
        var chosenCharacterId = chosenCharacter._id;
        
        // The click goes to the live view that carries the same id, so the selection runs through
        // that view's own handler.
        foreach (Transform cellTrans in myScroller.ScrollRect.content.transform)
        {
            var cell = cellTrans.GetComponent<SecretFriendCellView>();
            if(cell != null && cell.Id.Equals(chosenCharacterId))
            {
                cell.OnClick();
            }
        }
        
    }

    /// <summary>
    /// Stops snapping while the user drags so the carousel does not pull against the finger.
    /// </summary>
    public void OnPointerDown()
    {
        myScroller.StopSnap();
    }
}
