/*
 * Shows four fixed tutorial pages in an EnhancedScroller, with each cell sized to the scroller's
 * visible area so one page fills the view. Start connects the visibility callback and the
 * delegate, builds the pages and subscribes to TutorialCellView.PointerDown; OnDestroy removes
 * that subscription. Cell data is bound only when a cell becomes visible, and its image is cleared
 * when it is hidden. Each pointer press stops the scroller's snapping.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TutorialViewController : MonoSingleton<TutorialViewController>, IEnhancedScrollerDelegate
{
    private static string _logClass;

    private List<TutorialData> _data;

    public EnhancedScroller myScroller;
    public EnhancedScrollerCellView tutorialCellViewPrefab;

    public TutorialViewController()
    {
    }

    void Start()
    {
        _logClass = GetType().Name;
        _data = new List<TutorialData>();

        myScroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        myScroller.Delegate = this;
        // The first reload happens while _data is empty; InitTutorialCells then adds the pages and
        // reloads again.
        myScroller.ReloadData(0f);

        InitTutorialCells();

        TutorialCellView.PointerDown += OnPointerDown;
    }

    void OnDestroy()
    {
        TutorialCellView.PointerDown -= OnPointerDown;
    }

    void InitTutorialCells()
    {
        List<TutorialData> cellColl = new List<TutorialData>();
        cellColl.Add(new TutorialData.TutorialCellData()
        {
            _imageUrl = GFConstants.tutorial1IconPath,
            _infoText = "A game about your friends!"
        });

        cellColl.Add(new TutorialData.TutorialCellData()
        {
            _imageUrl = GFConstants.tutorial2IconPath,
            _infoText = "<b>FIRST</b>\nchoose a secret friend"
        });

        cellColl.Add(new TutorialData.TutorialCellData()
        {
            _imageUrl = GFConstants.tutorial3IconPath,
            _infoText = "<b>THEN</b>\nask yes or no questions"
        });

        cellColl.Add(new TutorialData.TutorialCellData()
        {
            _imageUrl = GFConstants.tutorial4IconPath,
            _infoText = "<b>FINALLY</b>\nguess your opponent’s secret friend"
        });

        LoadData(cellColl);
    }

    public void LoadData(List<TutorialData> tutorialCellViews)
    {
        // Appends rather than replaces, so a second call would add the pages again; ClearScroller
        // is what empties the list.
        _data.AddRange(tutorialCellViews);
        myScroller.ReloadData(0f);
    }

    public void ClearScroller()
    {
        _data.Clear();
        myScroller.ReloadData(0f);
        MonoSingleton<MatchViewerUI>.Instance.SetScrollbarBaseSize();
    }

    #region IEnhancedScrollerDelegate
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Each cell takes the full visible size of the scroll rect, so every page fills the view.
        return myScroller.ScrollRectSize;//hack for full screen
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        TutorialCellView cellView = scroller.GetCellView(tutorialCellViewPrefab) as TutorialCellView;
        // The cast requires every entry to be a TutorialCellData, or the name lookup fails.
        cellView.name = "[Tutorial Cell] " + (_data[dataIndex] as TutorialData.TutorialCellData)._imageUrl;
        return cellView;
    }

    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        TutorialCellView activeCellView = cellView as TutorialCellView;
        if (activeCellView != null)
        {
            // Data is set when the cell becomes active, and the image is released when it is
            // hidden, so recycled cells never show stale pictures.
            if (cellView.active)
            {
                activeCellView.SetData(_data[cellView.dataIndex]);
            }
            else
            {
                activeCellView.ClearImage();
            }
        }
    }

    public void OnPointerDown()
    {
        MonoSingleton<Logger>.Instance.Log(_logClass, "TutorialViewController# OnPointerDown");
        // Touching the scroller cancels any snap in progress, so it does not fight the drag.
        myScroller.StopSnap();
    }
    #endregion
}
