/*
 * Lays out and animates the grid of candidate tiles on the game board. StartSetupBoardTiles runs a
 * coroutine that clears the old tiles and creates up to GFConstants.maxCandidates new ones. It
 * places them in rows of maxColumns from the top of tilesParent, saves their positions in
 * startingPositions, waits, and then either ripples every tile or restores the saved board state.
 * Shrink resizes tiles row by row, and expand moves them back to startingPositions, so expand
 * needs a setup to have run first. The static FaceUpTileCount follows TileFlipped events, and
 * started coroutines are kept so that showing the game menu can halt them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GFNode;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class TilesViewController : MonoSingleton<TilesViewController>
{
    private static string logClass;
    [SerializeField]
    private GameObject tilePrefab;

    [SerializeField]
    private GameObject dummyTilePrefab;
    [SerializeField]
    private Transform tilesParent;

    
    /// <summary>
    /// Coroutines started here are added to this list so HaltAllCoroutines can stop them; entries
    /// are removed only there.
    /// </summary>
    private List<Coroutine> coroutines;
    /// <summary>
    /// Anchored positions from the last setup, indexed by child order; the expand animation returns
    /// each tile to its entry.
    /// </summary>
    private Vector2[] startingPositions;

    //Configurable
    private const float xSpacingPercentage = 0.12f;
    /// <summary>
    /// Each percentage is the share of the area width or height taken up by all gaps together,
    /// split evenly across columns+1 or rows+1 gaps.
    /// </summary>
    private const float ySpacingPercentage = 0.072f;
    /// <summary>
    /// Scale of the top row during the shrink; GetSizeMultiplier raises it linearly to 1 by the
    /// last of maxRows rows.
    /// </summary>
    private const float baseMultiplier = 0.525f;
    private const int maxRows = 5;
    private const int maxColumns = 4;
    private float delayBeforeAnimation = 2;
    private float timeToChange = 0.2f;
    /// <summary>
    /// Static, so the count is shared across instances; it is reset by ClearTiles and set by
    /// CreateTiles.
    /// </summary>
    public static int FaceUpTileCount { get; set; }

    protected TilesViewController()
    {
    }

    void Start()
    {
        logClass = GetType().Name;
        coroutines = new List<Coroutine>();
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled controller receives
    /// none of these events.
    /// </summary>
    void OnEnable()
    {
        RegisterEvents();
    }

    void OnDisable()
    {
        UnregisterEvents();
    }

    void RegisterEvents()
    {
        ScreenController.GameMenuPanelShown += OnGameMenuShown;
        MatchStateMachine.MatchEntered += OnMatchEntered;
        ToggleTile.TileFlipped += OnTileFlipped;
    }

    void UnregisterEvents()
    {
        ScreenController.GameMenuPanelShown -= OnGameMenuShown;
        MatchStateMachine.MatchEntered -= OnMatchEntered;
        ToggleTile.TileFlipped -= OnTileFlipped;
    }

    public void OnMatchEntered(MatchNode match)
    {
        ClearTiles();
    }

    void OnGameMenuShown()
    {
        HaltAllCoroutines();
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren empties tilesParent at
    /// once; without it the layout loop that follows would also walk the old tiles.
    /// </summary>
    public void ClearTiles()
    {
        FaceUpTileCount = 0;
        foreach (Transform child in tilesParent)
            Destroy(child.gameObject);
        tilesParent.DetachChildren();
    }

    /// <summary>
    /// Tile ids run 0, 1, 2 in creation order, and FaceUpTileCount ends at the number of tiles
    /// created, so every new tile counts as face up.
    /// </summary>
    private void CreateTiles(List<CandidateNode> candidates)
    {
        int tileIndex = 0;
        var candidatesTaken = candidates.Take(GFConstants.maxCandidates);
        foreach (var candidate in candidatesTaken)
        {
            GameObject tile = Instantiate(tilePrefab);
            tile.transform.SetParent(tilesParent, false);
            tile.SetActive(true);

            TileData data = new TileData.TileCellData()
            {
                _tileId = tileIndex,
                _friendName = candidate.name,
                _imageUrl = candidate.imageURL,
                _friendId = candidate.id
            };
            tile.GetComponent<TileCellView>().SetData(data);
            tileIndex++;
        }
        FaceUpTileCount = tileIndex;
    }

    /// <summary>
    /// Dummy tiles do not change FaceUpTileCount, and existing children are left in place.
    /// </summary>
    private void CreateDummyTiles(int dummyCount)
    {
        for (int i = 0; i < dummyCount; i++)
        {
            GameObject tile = Instantiate(dummyTilePrefab);
            tile.transform.SetParent(tilesParent, false);
            tile.SetActive(true);
        }
    }

    private void OnTileFlipped(bool isFaceup)
    {
        if (isFaceup)
            IncreaseFaceUpTileCountByOne();
        else
            DecreaseFaceUpTileCountByOne();
    }

    /// <summary>
    /// The check runs after the decrement, so it fires when the count goes from 2 to 1. The prompt
    /// receives the data of the last face-up tile in child order.
    /// </summary>
    public void DecreaseFaceUpTileCountByOne()
    {
        FaceUpTileCount--;
        if (FaceUpTileCount.Equals(1))
        {
            MonoSingleton<GameboardViewController>.Instance.LastGuessPromptCheck(GetLastTileFaceUp().GetComponent<TileCellView>().GetData());
        }
    }

    public void IncreaseFaceUpTileCountByOne()
    {
        FaceUpTileCount++;
    }

    #region <Setup Tile>
    public void SetupDummyTiles()
    {
        CreateDummyTiles(GFConstants.maxCandidates);
    }    

    /// <summary>
    /// The list is created here if it is missing, because this can be called before Start has run.
    /// </summary>
    public void StartSetupBoardTiles(List<CandidateNode> candidates, bool alltilesFaceupFlag)
    {
        if (coroutines == null)
            coroutines = new List<Coroutine>();
        coroutines.Add(StartCoroutine(SetupBoardTiles(candidates, alltilesFaceupFlag)));
    }

    /// <summary>
    /// A null or empty candidate list leaves the board cleared, with no layout and no animation.
    /// </summary>
    IEnumerator SetupBoardTiles(List<CandidateNode> candidates, bool alltilesFaceupFlag)
    {
        ClearTiles();
        if (candidates != null && candidates.Count > 0)
            CreateTiles(candidates);
        else
            yield break;        

        int tileIndex = 0;
        int columnIndex = 0;
        RectTransform gameAreaRect = tilesParent.GetComponent<RectTransform>();
        float gameAreaWidth = gameAreaRect.rect.width;
        float gameAreaHeight = gameAreaRect.rect.height;
        
        //calculate spacing
        float xSpacing = DetermineXSpacing(gameAreaRect.rect.width, xSpacingPercentage, maxColumns);
        // Example with a 400x600 area: xSpacing = 0.12/5*400 = 9.6, ySpacing = 0.072/6*600 = 7.2,
        // tileWidth = (400-5*9.6)/4 = 88, so offsetX = 44.
        float ySpacing = DetermineYSpacing(gameAreaHeight, ySpacingPercentage, maxRows);
        //calculate tile size
        float tileWidth = DetermineWidth(gameAreaWidth, xSpacing, maxColumns);
        float tileHeight = tileWidth;
        float offsetX = tileWidth / 2;
        
        // Continuing the example: oldPosY = 600-44 = 556, so the first row sits at 548.8 and the
        // second at 548.8-88-7.2 = 453.6.
        float oldPosY = gameAreaHeight - (tileHeight / 2);
		// Sized by candidates.Count, which is never smaller than the number of tiles, because
		// CreateTiles takes at most maxCandidates.
		startingPositions = new Vector2[candidates.Count];
        foreach (RectTransform tile in tilesParent)
        {
            RectTransform tRectTransform = tile.GetComponent<RectTransform>();
            columnIndex = tileIndex % maxColumns;
            tRectTransform.sizeDelta = new Vector2(tileWidth, tileHeight);

            // Example: column 0 gives 9.6+44 = 53.6, and column 1 gives 97.6+53.6 = 151.2.
            float posX = columnIndex * (xSpacing + tileWidth) + (xSpacing + offsetX);
            float posY = oldPosY - ySpacing;

            tRectTransform.anchoredPosition = new Vector3(posX, posY, 0);
			startingPositions[tileIndex] = tRectTransform.anchoredPosition;
            tileIndex++;
            // Every maxColumns tiles the next row starts one tile height lower; the ySpacing is
            // subtracted again when the next posY is computed.
            if (tileIndex % maxColumns == 0)
            {// tiles per row =4
                oldPosY = posY - tileHeight;
            }
        }

		// Tiles stay in their laid-out state for delayBeforeAnimation seconds before any flip
		// animation starts.
		yield return new WaitForSeconds(delayBeforeAnimation);
        DetermineTileFlipAnimation(alltilesFaceupFlag);
    }

    void DetermineTileFlipAnimation(bool areAllTilesFaceup)
    {
        if (areAllTilesFaceup)
        {
            RippleAnimation();
        }   
        else
        {
            FlipTilesOnStateAnimation();
        }
    }
    #endregion

    #region Autoshrink
    public void StartGameAreaShrinkAnimation()
    {
        coroutines.Add(StartCoroutine(GameAreaShrinkAnimation()));
    }

    public void StartGameAreaExpandAnimation()
    {
        coroutines.Add(StartCoroutine(GameAreaExpandAnimation()));
    }

    /// <summary>
    /// Each row gets its own scale, applied to the x spacing and the tile width, while the y
    /// spacing stays unscaled. With baseMultiplier 0.525 and 5 rows, the slope is 0.475/4 =
    /// 0.11875, so the rows scale by 0.525, 0.644, 0.763, 0.881 and 1.
    /// </summary>
    IEnumerator GameAreaShrinkAnimation()
    {
        int tileIndex = 0;
        int rowCount = 0;
        RectTransform gameAreaRect = tilesParent.GetComponent<RectTransform>();
        float gameAreaWidth = gameAreaRect.rect.width;
        float gameAreaHeight = gameAreaRect.rect.height;
        // The first row starts half of a top-row tile below the top edge, using the smallest
        // scale.
        float oldPosY = gameAreaHeight - GetBaseTileSize(gameAreaWidth) * baseMultiplier / 2;

        foreach (RectTransform tile in tilesParent)
        {
            RectTransform tRectTransform = tile.GetComponent<RectTransform>();
            Vector2 oldPos = tRectTransform.anchoredPosition;

            int colIndex = tileIndex % maxColumns;
            float multiplier = GetSizeMultiplier(baseMultiplier, 1, maxRows, rowCount);

            //calculate spacing
            float xSpacing = DetermineXSpacing(gameAreaRect.rect.width, xSpacingPercentage, maxColumns) * multiplier;
            float ySpacing = DetermineYSpacing(gameAreaRect.rect.height, ySpacingPercentage, maxRows);
            //calculate tile size
            float tileWidth = DetermineWidth(gameAreaWidth, xSpacing, maxColumns) * multiplier;
            float tileHeight = tileWidth;

            var newSize = new Vector2(tileWidth, tileHeight);
            coroutines.Add(StartCoroutine(tile.GetComponent<RescaleToTarget>().RescaleSizeDeltaOverTime(tRectTransform.sizeDelta, newSize, timeToChange)));

            // Centers the smaller row horizontally; at scale 1 the leftover width is zero, and
            // this matches the offsetX used in setup.
            float xOffset = DetermineXOffset(tileWidth, gameAreaWidth, xSpacing, maxColumns);
            float posX = colIndex * (xSpacing + tileWidth) + (xSpacing + xOffset);
            float posY = oldPosY - ySpacing;

            var newPos = new Vector2(posX, posY);
            tRectTransform.anchoredPosition = new Vector3(posX, posY, 0);
            tile.GetComponent<MoveToTarget>().StartMoveToAnchoredPositionOverTime(oldPos, newPos, timeToChange);

            tileIndex++;
            if (tileIndex % maxColumns == 0)
            {
                oldPosY = posY - tileHeight;
                rowCount++;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Returns each tile to its saved position and to the full base size. Tiles are matched by
    /// child index, so startingPositions must hold at least as many entries as there are children.
    /// </summary>
    public IEnumerator GameAreaExpandAnimation()
    {
        int tileIndex = 0;
        RectTransform gameAreaRect = tilesParent.GetComponent<RectTransform>();
        float gameAreaWidth = gameAreaRect.rect.width;
        float baseWidth = GetBaseTileSize(gameAreaWidth);
        Vector2 baseTileSize = new Vector2(baseWidth, baseWidth);
        foreach (Transform tile in tilesParent)
        {
            if (tile != null)
            {
                RectTransform tileRT = tile.GetComponent<RectTransform>();
                tile.GetComponent<MoveToTarget>().StartMoveToAnchoredPositionOverTime(tileRT.anchoredPosition, startingPositions[tileIndex], timeToChange);
                coroutines.Add(StartCoroutine(tile.GetComponent<RescaleToTarget>().RescaleSizeDeltaOverTime(tileRT.sizeDelta, baseTileSize, timeToChange)));
            }
            tileIndex++;
        }
        
        yield return null;
    }

    /// <summary>
    /// Linear in the step: step 0 gives multiplier, and step maxSteps-1 gives maxSize; maxSteps
    /// must be greater than 1.
    /// </summary>
    float GetSizeMultiplier(float multiplier, float maxSize, float maxSteps, float currStepCount)
    {
        //y = mx + b
        float slope = (maxSize - multiplier) / (maxSteps - 1);
        return multiplier + (slope * currStepCount);
    }

    /// <summary>
    /// Half of the leftover row width goes on each side, and half a tile is added because positions
    /// are tile centers.
    /// </summary>
    float DetermineXOffset(float tileWidth, float rowWidth, float xSpacing, float maxColumns)
    {
        float totalTileWidth = tileWidth * maxColumns;
        float totalSpacingWidth = (maxColumns + 1) * xSpacing;
        float initialOffsetX = (rowWidth - totalTileWidth - totalSpacingWidth) / 2;
        return initialOffsetX + (tileWidth / 2);
    }

    /// <summary>
    /// The tiles share the width left after tilesPerRow+1 gaps.
    /// </summary>
    float DetermineWidth(float gameAreaWidth, float xSpacing, int tilesPerRow)
    {
        float width = (gameAreaWidth - (xSpacing * (tilesPerRow + 1))) / tilesPerRow;
        return width;
    }

    float DetermineHeight(float gameAreaHeight, float ySpacing, int tilesPerColumn)
    {
        float height = (gameAreaHeight - (ySpacing * (tilesPerColumn + 1))) / tilesPerColumn;
        return height;
    }

    float DetermineXSpacing(float gameAreaWidth, float spacingPercent, int columnCount)
    {
        return ((spacingPercent / (columnCount + 1)) * gameAreaWidth);
    }

    float DetermineYSpacing(float gameAreaHeight, float spacingPercent, int rowCount)
    {
        return ((spacingPercent / (rowCount + 1)) * gameAreaHeight);
    }

    float GetBaseTileSize(float gameAreaWidth)
    {
        float xSpacing = DetermineXSpacing(gameAreaWidth, xSpacingPercentage, maxColumns);
        return DetermineWidth(gameAreaWidth, xSpacing, maxColumns);
    }

    /// <summary>
    /// Anchors are normalized, so this returns a fraction of the parent's height, not pixels.
    /// </summary>
    float GetCurrentBoardHeight()
    {
        RectTransform viewPort = tilesParent.parent.GetComponent<RectTransform>();
        return viewPort.anchorMax.y - viewPort.anchorMin.y;
    }
    #endregion


    /// <summary>
    /// Sets each tile from the user's board mask in the current match and then starts
    /// TilePositionState polling for that match.
    /// </summary>
    void FlipTilesOnStateAnimation()
    {
        MatchNode uMatch = MonoSingleton<MatchStateMachine>.Instance.Match;
        MonoSingleton<Logger>.Instance.Log(logClass, "SetTilesToLastKnownGameState# GameInfoHelper.GetUserBoardMask(): " + MatchStateMachine.GetUserBoardMask(MonoSingleton<MatchStateMachine>.Instance.Match));

        MonoSingleton<TilePositionState>.Instance.SetTilesInitState(MatchStateMachine.GetUserBoardMask(uMatch));
        MonoSingleton<TilePositionState>.Instance.StartPollingTileLocations(uMatch);
    }
    
    /// <summary>
    /// Returns the last face-up child in order, or null if none is face up; every child must carry
    /// a ToggleTile.
    /// </summary>
    public Transform GetLastTileFaceUp()
    {
        Transform t = null;
        foreach (Transform tile in tilesParent)
        {
            if (tile.GetComponent<ToggleTile>().IsFaceUp)
                t = tile;
        }
        return t;
    }

    #region <Animations>
    /// <summary>
    /// Tiles within a row start 0.2 s apart, and each row starts 0.2 s after the previous one: row
    /// 0 at 0, 0.2, 0.4, 0.6, row 1 at 0.2 through 0.8. A child without ToggleTile still uses up
    /// its time slot.
    /// </summary>
    void RippleAnimation()
    {
        int tileIndex = 0;
        int rowCounter = 0;
        float timeDelay = 0;
        float delayInBetweenBegins = 0.2f;
        float delayInBetweenRow = 0.2f;
        foreach (Transform tile in tilesParent)
        {
            tileIndex++;
            ToggleTile toggleTile = tile.GetComponent<ToggleTile>();
            if (toggleTile != null)
                toggleTile.StartFullRotateTile(timeDelay);
            timeDelay += delayInBetweenBegins;

            if (tileIndex % maxColumns == 0)
            {//go to next row
                rowCounter++;
                timeDelay = delayInBetweenRow * rowCounter;
            }
        }
    }
    #endregion

    /// <summary>
    /// The loop runs over a copy so entries can be removed from coroutines during it; null entries
    /// are skipped and stay in the list.
    /// </summary>
    void HaltAllCoroutines()
    {
        coroutines.ToList().ForEach((Coroutine coroutine) =>
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutines.Remove(coroutine);
            }
        });
    }
}    
