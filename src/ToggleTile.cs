/*
 * Drives one profile-picture tile. A tap either reports a guess or flips the tile with an animated
 * rotation, and static events tell listeners about taps, long taps and finished flips. A flip
 * turns the whole tile about its X axis. Once past halfway, it mirrors the picture's UV rect and
 * dims or restores its colour so the image reads upright after turning. isRotating blocks new tap
 * flips while one runs, and every started coroutine is listed so OnDestroy can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToggleTile : MonoBehaviour
{
    [SerializeField]
    private RawImage profilePic = null;

    [SerializeField]
    private Texture2D defaultTexture = null;

    [SerializeField]
    private TileCellView tileCellView = null;

    /// <summary>
    /// True while the picture shows normally; only a finished HalfRotateTile or ResetTile changes
    /// it.
    /// </summary>
    public bool IsFaceUp { get; set; }
    /// <summary>
    /// These events are static, so one listener hears every tile and tells them apart by the
    /// TileCellData passed.
    /// </summary>
    public static event UnityAction<TileData.TileCellData> GuessTileTapped;
    public static event UnityAction<TileData.TileCellData> TileTapped;
    public static event UnityAction<TileData.TileCellData> TileLongTapped;
    public static event UnityAction<bool> TileFlipped;

    [SerializeField]
    private float timeToRotate = 0.8f;

    /// <summary>
    /// A face-up flip turns the tile by -Vector3.left times this value, which is +179.5 degrees
    /// about X; a face-down flip adds facedownRotationAmount, -180.5 degrees, about X.
    /// </summary>
    [SerializeField]
    private float faceupRotationAmount = -179.5f;

    [SerializeField]
    private float facedownRotationAmount = -180.5f;

    [SerializeField]
    private float fullRotationTime = 0.8f;

    private bool isRotating = false;
    private Rect normalPos;
    private Rect reversePos;
    /// <summary>
    /// Every coroutine this tile starts is kept here for HaltAllCoroutines; the list is only
    /// cleared on destroy.
    /// </summary>
    private List<Coroutine> coroutines;

    private static string logClass;

    void Start()
    {
        logClass = this.GetType().Name;

        coroutines = new List<Coroutine>();

        normalPos = new Rect(0, 0, 1, 1);
        // A height of -1 starting at y = 1 mirrors the texture vertically, undoing the upside-down
        // look the picture has after a half turn about X.
        reversePos = new Rect(0, 1, 1, -1);

        IsFaceUp = true;

        SetDefaultTransform();
    }

    private void OnDestroy()
    {
        HaltAllCoroutines();
    }

    /// <summary>
    /// Returns the tile to its Start state for reuse: face up, default texture, unmirrored picture
    /// and full colour. It resets profilePic's own rotation, not this tile's transform, and leaves
    /// running coroutines alone.
    /// </summary>
    public void ResetTile()
    {
        IsFaceUp = true;

        SetDefaultImage();

        SetDefaultTransform();

        SetDefaultColor();
    }

    private void SetDefaultImage()
    {
        profilePic.texture = defaultTexture;
    }

    public void SetProfileRemoteImage(string url)
    {
        // The ImageLoader singleton downloads the image and places it into profilePic.
        MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoRawImage(profilePic, url);
    }

    private void SetDefaultTransform()
    {
        profilePic.transform.rotation = Quaternion.identity;
        profilePic.uvRect = normalPos;
    }

    private void SetDefaultColor()
    {
        profilePic.color = new Color(1f, 1f, 1f, 1f);
    }

    private void SetFadedColor()
    {
        profilePic.color = new Color(0.3f, 0.3f, 0.3f, 1f);
    }

    public void OnTileTapped()
    {
        // In the Guessing match state, a tap counts as a guess and the tile does not flip; in any
        // other state it flips.
        if (IsGuessState())
        {
            GuessTileTap();
        }
        else
        {
            RegularTileTap();
        }
    }

    private bool IsGuessState()
    {
        GameStates gameState = MonoSingleton<MatchStateMachine>.Instance.State;
        return gameState.Equals(GameStates.Guessing);
    }

    public void OnTileLongTapped()
    {
        OnLongTap(tileCellView.GetData());
    }

    public void RegularTileTap()
    {
        // Ignoring taps mid-flip keeps IsFaceUp in step with the tile's actual orientation.
        if (isRotating)
        {
            return;
        }

        // StartCoroutine cannot run on an inactive GameObject, so an inactive tile ignores the tap
        // entirely, TileTapped included.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (TileTapped != null)
        {
            TileTapped(tileCellView.GetData());
        }

        // Face up picks -180.5 degrees and face down +179.5, so two taps bring the tile back to
        // within one degree of where it started (0 to -180.5 to -1).
        Vector3 rotationAmount = (IsFaceUp ? Vector3.right * facedownRotationAmount : Vector3.left * faceupRotationAmount);
        coroutines.Add(StartCoroutine(HalfRotateTile(rotationAmount, timeToRotate)));
    }

    private void GuessTileTap()
    {
        GuessTileTapped(tileCellView.GetData());
    }

    /// <summary>
    /// t advances by Time.deltaTime / duration each frame; with duration 0.8 at 60 frames per
    /// second, that is about 0.021 per frame, roughly 48 frames. The picture swap happens once, on
    /// the first frame past t = 0.5, when the tile is near edge-on. The loop exits before t reaches
    /// 1, so the rotation is then snapped to the target. IsFaceUp flips and TileFlipped fires only
    /// at the very end.
    /// </summary>
    private IEnumerator HalfRotateTile(Vector3 byAngles, float duration)
    {
        isRotating = true;

        bool isHalfway = false;
        Quaternion fromAngle = transform.rotation;
        Quaternion toAngle = Quaternion.Euler(transform.eulerAngles + byAngles);
        for (var t = 0f; t < 1; t += Time.deltaTime / duration)
        {
            transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
            if (t > 0.5f && !isHalfway)
            {
                // Going face down shows the mirrored, dimmed picture; going face up restores the
                // normal picture at full colour.
                profilePic.uvRect = (IsFaceUp ? reversePos : normalPos);
                if (IsFaceUp)
                {
                    SetFadedColor();
                }
                else
                {
                    SetDefaultColor();
                }
                isHalfway = true;
            }
            yield return null;
        }
        transform.rotation = toAngle;

        isRotating = false;
        IsFaceUp = !IsFaceUp;
        if (TileFlipped != null)
        {
            TileFlipped(IsFaceUp);
        }
    }

    public void StartFullRotateTile(float flipDelay)
    {
        // The spin starts after flipDelay seconds and is listed like the other coroutines so it
        // can be halted.
        coroutines.Add(StartCoroutine(FullRotateTile(flipDelay, fullRotationTime)));
    }

    /// <summary>
    /// Spins a full 360 degrees about X over duration seconds, relative to the starting rotation,
    /// without touching the picture or IsFaceUp. It finishes by setting the rotation to identity,
    /// whatever the start rotation was.
    /// </summary>
    public IEnumerator FullRotateTile(float flipDelay, float duration)
    {
        yield return new WaitForSeconds(flipDelay);

        isRotating = true;
        var startRotation = transform.rotation;
        var t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            transform.rotation = startRotation * Quaternion.AngleAxis(t / duration * 360f, Vector3.right);
            yield return null;
        }
        transform.rotation = Quaternion.identity;

        isRotating = false;
    }

    /// <summary>
    /// Plays a +179.5-degree turn and calls OnMidpointReached once at halfway; IsFaceUp never
    /// changes.
    /// </summary>
    public void StartRotateTileReverse(UnityAction OnMidpointReached)
    {
        coroutines.Add(StartCoroutine(RotateTileReverseImage(Vector3.left * faceupRotationAmount, timeToRotate, OnMidpointReached)));
    }

    private IEnumerator RotateTileReverseImage(Vector3 byAngles, float duration, UnityAction OnMidpointReached)
    {
        isRotating = true;

        bool isHalfway = false;
        Quaternion fromAngle = transform.rotation;
        Quaternion toAngle = Quaternion.Euler(transform.eulerAngles + byAngles);
        for (var t = 0f; t < 1; t += Time.deltaTime / duration)
        {
            transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
            // The mirror and the callback happen only when IsFaceUp is true; a face-down tile just
            // rotates and the callback never runs.
            if (t > 0.5f && IsFaceUp && !isHalfway)
            {
                profilePic.uvRect = reversePos;
                SetDefaultColor();
                isHalfway = true;
                if (OnMidpointReached != null)
                {
                    OnMidpointReached();
                }
            }
            yield return null;
        }
        transform.rotation = toAngle;

        isRotating = false;
    }

    private void OnLongTap(TileData.TileCellData data)
    {
        if (TileLongTapped != null)
        {
            TileLongTapped(data);
        }
    }

    private void HaltAllCoroutines()
    {
        // Guards against OnDestroy running before Start has created the list.
        if (coroutines == null)
        {
            return;
        }

        coroutines.ForEach(delegate (Coroutine coroutine)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        });
        coroutines.Clear();
    }
}
