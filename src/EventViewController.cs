/*
 * Shows a match's event history (chat, guesses, questions) in a vertical scroller, choosing a user
 * or opponent cell type for each event by comparing its sender with the stored user id. Events
 * come in either as a whole list through BuildEventCells or one at a time from the static chat,
 * question, answer and guess events subscribed in Start. Both paths reset every row's cellSize and
 * set _reloadScrollerFrameCountLeft to 1. LateUpdate then counts that down over two frames,
 * reloading with the measured row heights, pushing the scroller's top edge down when the rows are
 * shorter than its full height, and scrolling to the bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class EventViewController : MonoSingleton<EventViewController>, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Set from the runtime type name in Start and passed as the source tag to every log call here.
    /// </summary>
    private static string _logClass;
    
    private List<EventData> _data;
    
    public EnhancedScroller myScroller;
    public EnhancedScrollerCellView userCellViewPrefab;
    public EnhancedScrollerCellView oppCellViewPrefab;
    public EnhancedScrollerCellView userQuestionCellViewPrefab;
    public EnhancedScrollerCellView oppQuestionCellViewPrefab;

    /// <summary>
    /// Height of the scroller's rect as read in Start, before any SetScrollerTop call shrinks it;
    /// DetermineScrollerTop measures the free space against this value.
    /// </summary>
    private float maxScrollerHeight;
    
    /// <summary>
    /// Two-frame reload countdown: -1 means idle, 1 is set by LoadData and LoadSingleCell, and
    /// LateUpdate steps it through 0 back to -1. GetCellViewSize also reads it to tell the
    /// measuring reload (value 1) apart from the final one.
    /// </summary>
    private int _reloadScrollerFrameCountLeft = -1;
    void Start () 
    {
        _logClass = GetType().Name;
        
        _data = new List<EventData>();
        myScroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        myScroller.Delegate = this;
        // The delegate is assigned just above, so this first reload asks this controller for the
        // empty row count.
        myScroller.ReloadData();
        
        RectTransform scrollerRecTransform = myScroller.GetComponent<RectTransform>();
        maxScrollerHeight = scrollerRecTransform.rect.height;
        
        // These are static events, so OnDestroy must remove the same handlers or the events keep
        // pointing at a destroyed instance.
        FirebaseNotificationHandler.OpponentSentChat += OnOpponentSentChat;
        GuessFriendsAPI.UserSentChat += OnUserSentChat;
        GuessFriendsAPI.UserSentAnswer += OnUserSentAnswer;
        GuessFriendsAPI.UserSentQuestion += OnUserSentQuestion;
        GuessFriendsAPI.UserSentGuess += OnUserSentGuess;
    }

    private void OnDestroy()
    {
        FirebaseNotificationHandler.OpponentSentChat -= OnOpponentSentChat;
        GuessFriendsAPI.UserSentChat -= OnUserSentChat;
        GuessFriendsAPI.UserSentAnswer -= OnUserSentAnswer;
        GuessFriendsAPI.UserSentQuestion -= OnUserSentQuestion;
        GuessFriendsAPI.UserSentGuess -= OnUserSentGuess;
    }

    /// <summary>
    /// Trace after a load: frame A sees 1, only decrements to 0 and scrolls to the bottom; frame B
    /// sees 0, reloads with the heights the cells wrote into cellSize, moves the top edge,
    /// decrements to -1 and scrolls again; later frames do nothing.
    /// </summary>
    private void LateUpdate()
    {
        if (_reloadScrollerFrameCountLeft != -1)
        {
            if (_reloadScrollerFrameCountLeft < 1)
            {
                myScroller.ReloadData();
                myScroller.ReloadData();
                // Runs after the reloads so the child rects measured by DetermineScrollerTop
                // already have their final heights.
                SetScrollerTop(DetermineScrollerTop());
            }

            _reloadScrollerFrameCountLeft--;
            ForceScrollToBottom();
        }
    }

    private void OnUserSentChat(GFNode.EventNode @event)
    {
        MonoSingleton<Logger>.Instance.Log(_logClass,"OnUserSentChat# triggered.");
        BuildSingleEventCell(@event);
    }

    private void OnUserSentQuestion(GFNode.EventNode @event)
    {
        MonoSingleton<Logger>.Instance.Log(_logClass, "OnUserSentQuestion# triggered.");
        BuildSingleEventCell(@event);
    }
    
    private void OnUserSentAnswer(GFNode.EventNode @event)
    {
        MonoSingleton<Logger>.Instance.Log(_logClass, "OnUserSentAnswer# triggered.");
        BuildSingleEventCell(@event);
    }
    
    private void OnUserSentGuess(GFNode.EventNode @event)
    {
        MonoSingleton<Logger>.Instance.Log(_logClass, "OnUserSentGuess# triggered.");
        BuildSingleEventCell(@event);
    }
    
    private void OnOpponentSentChat(long matchId, string msg)
    {
        // Keeps only the text between the first and last double quote; without two quotes the
        // whole text is kept.
        var firstQuote = msg.IndexOf('"');
        var lastQuote = msg.LastIndexOf("\"");
        var sanitizedMsg = lastQuote > firstQuote ? msg.Substring(firstQuote + 1,((lastQuote - firstQuote) - 1)) : msg;
        // Only chats for the match currently held by MatchStateMachine are shown; messages for
        // other matches are dropped after the quote trimming. Example: x"hi" has quotes at 1 and
        // 4, giving Substring(2, 2) = hi.
        if(matchId.Equals(MonoSingleton<MatchStateMachine>.Instance.Match.id))
        {
            MonoSingleton<Logger>.Instance.Log(_logClass, "OnOpponentSentChat# triggered.");
            long opponentFbId = MatchStateMachine.GetOpponentGFId(MonoSingleton<MatchStateMachine>.Instance.Match);
            // The sender is the opponent's id, so BuildSingleEventCell compares it with the user's
            // id, finds no match and picks an opponent cell.
            var @event = new GFNode.EventNode {
                chat = sanitizedMsg,
                sender = opponentFbId,
                type = "chat"
            };

			BuildSingleEventCell(@event);
        }
    }
    
    /// <summary>
    /// offsetMax is the top-right corner relative to the anchors, so a height of 520 moves the top
    /// edge 520 units down; x is reset to 0.
    /// </summary>
    public void SetScrollerTop(float height)
    {
        RectTransform scrollerRecTransform = myScroller.GetComponent<RectTransform>();
        scrollerRecTransform.offsetMax = new Vector2(0, -height);
    }
    
    /// <summary>
    /// offsetMin is the bottom-left corner, so a positive height moves the bottom edge down by that
    /// amount, below its anchor.
    /// </summary>
    public void SetScrollerBottom(float height)
    {
        RectTransform scrollerRecTransform = myScroller.GetComponent<RectTransform>();
        scrollerRecTransform.offsetMin = new Vector2(0, -height);
    }
    
    /// <summary>
    /// Sums the heights of the scroller's direct children, minus one spacing for each child, and
    /// returns the unused part of maxScrollerHeight. Example: max 1000, children 300 and 200,
    /// spacing 10 gives 480 and returns 520. A total above the max returns 0, which keeps the full
    /// height.
    /// </summary>
    private float DetermineScrollerTop()
    {
        
        float height = 0;
        foreach (Transform child in myScroller.transform)
        {
            height += child.GetComponent<RectTransform>().rect.height;

            height -= myScroller.spacing;
        }

        return (height > maxScrollerHeight) ? 0 : (maxScrollerHeight - height);
    }
    
    /// <summary>
    /// Keeps the caller's list itself, not a copy, so later LoadSingleCell calls append to that
    /// same list.
    /// </summary>
    public void LoadData(List<EventData> eventCellViews)
    {
        _data = eventCellViews;
        
        // Resetting cellSize forces every chat row to be measured again by its cell's SetData
        // during the reload below.
        _data.ForEach(cell => cell.cellSize = 0f);

        RectTransform scrollerRecTransform = myScroller.GetComponent<RectTransform>();
        var originalSizeDelta = scrollerRecTransform.sizeDelta;
        // The height is stretched to float.MaxValue only for this reload, so the rows are laid out
        // against an effectively unbounded viewport; it is restored right after.
        scrollerRecTransform.sizeDelta = new Vector2(originalSizeDelta.x, float.MaxValue);
        _reloadScrollerFrameCountLeft = 1;
        myScroller.ReloadData();

        scrollerRecTransform.sizeDelta = originalSizeDelta;
        MonoSingleton<ChatLogLoadingController>.Instance.ClosePanel();
    }

    /// <summary>
    /// Appends one row and then rebuilds the whole view with the same measure-then-reload sequence
    /// as LoadData, rather than inserting a single cell.
    /// </summary>
    public void LoadSingleCell(EventData eventCellView)
    {
        _data.Add(eventCellView);
        myScroller.ClearAll();
        
        _data.ForEach(cell => cell.cellSize = 0f);

        RectTransform scrollerRecTransform = myScroller.GetComponent<RectTransform>();
        var originalSizeDelta = scrollerRecTransform.sizeDelta;
        scrollerRecTransform.sizeDelta = new Vector2(originalSizeDelta.x, float.MaxValue);
        _reloadScrollerFrameCountLeft = 1;
        myScroller.ReloadData();

        scrollerRecTransform.sizeDelta = originalSizeDelta;
        MonoSingleton<ChatLogLoadingController>.Instance.ClosePanel();
    }
    
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }
    
    /// <summary>
    /// Question rows always get GFConstants.min_cell_size. Chat and guess rows use their measured
    /// cellSize, except during the first reload (counter 1), when the freshly zeroed value is
    /// raised to at least the minimum.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        var minCellSize = GFConstants.min_cell_size;
        if (_data[dataIndex] is EventData.UserEventCellData ||
                 _data[dataIndex] is EventData.OppEventCellData)
        {
            if (_reloadScrollerFrameCountLeft == 1)
            {
                return _data[dataIndex].cellSize > minCellSize ? _data[dataIndex].cellSize : minCellSize;
            }

            return _data[dataIndex].cellSize;
        }

        return minCellSize;
    }
    
    /// <summary>
    /// Question cells are filled here right away; chat and guess cells are filled later in
    /// CellViewVisibilityChanged, when they become active.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        EventBaseCellView cellView;
        if (_data[dataIndex] is EventData.UserEventCellData)
        {
            cellView = scroller.GetCellView(userCellViewPrefab) as UserChatCellView;
            cellView.name = "[User Event Cell] ";
        }
        else if (_data[dataIndex] is EventData.OppEventCellData)
        {
            cellView = scroller.GetCellView(oppCellViewPrefab) as OppChatCellView;
            cellView.name = "[Opp Event Cell] ";
        }
        else if (_data[dataIndex] is EventData.UserQuestionCellData)
        {
            cellView = scroller.GetCellView(userQuestionCellViewPrefab) as UserQuestionCellView;
            cellView.name = "[User Question Event Cell] ";
            cellView.SetData(_data[dataIndex]);
        }
        else if (_data[dataIndex] is EventData.OppQuestionCellData)
        {
            cellView = scroller.GetCellView(oppQuestionCellViewPrefab) as OppQuestionCellView;
            cellView.name = "[Opponent Question Event Cell] ";
            cellView.SetData(_data[dataIndex]);
        }
        else
        {
            cellView = null;
            cellView.name = "[Bad Event Cell] ";
        }
 
        return cellView;
    }

    /// <summary>
    /// Only the two chat cell types react. An active cell gets its row's data, whose SetData
    /// measures the text, and an inactive one has its picture reset.
    /// </summary>
    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        if (cellView is UserChatCellView)
        {
            var eventCellView = cellView as UserChatCellView;
            if (eventCellView != null)
            {
                if (cellView.active)
                {
                    eventCellView.SetData(_data[cellView.dataIndex]);
                }
                else
                {
                    eventCellView.ClearImage();
                }
            }
        }
        else if (cellView is OppChatCellView)
        {
            var eventCellView = cellView as OppChatCellView;
            if (eventCellView != null)
            {
                if (cellView.active)
                {
                    eventCellView.SetData(_data[cellView.dataIndex]);
                }
                else
                {
                    eventCellView.ClearImage();
                }
            }
        }
    }

    /// <summary>
    /// Parsing the login user id, the opponent id or the stored session id with long.Parse throws
    /// if the string is not a number. Both tables are built in full for every event, and only the
    /// entry matching the sender side and the event type is used.
    /// </summary>
    public void BuildSingleEventCell(GFNode.EventNode @event)
    {
        var match = MonoSingleton<MatchStateMachine>.Instance.Match;
        long userFbId = long.Parse(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
        long opponentFbId = long.Parse(MatchStateMachine.GetOpponentFBId(match));

        
        var userProfilePicUrl = GraphAPI.GetSimpleFacebookPictureUrl(userFbId.ToString());
        var opponentProfilePicUrl = GraphAPI.GetSimpleFacebookPictureUrl(opponentFbId.ToString());
        
        long userGFId = long.Parse(PlayerPrefs.GetString(GFConstants.Session.gf_id_key));
        bool isUserSender = @event.sender.Equals(userGFId);

        EventData cell = null;
        var userCellViewEventTypes = new Dictionary<string, EventData>
        {
            {GFConstants.eventTypeQuestion, new EventData.UserQuestionCellData {@event = @event}},
            {GFConstants.eventTypeGuess, new EventData.UserEventCellData {@event = @event, imageUrl = userProfilePicUrl, cellSize = 0}},
            {GFConstants.eventTypeChat, new EventData.UserEventCellData {@event = @event, imageUrl = userProfilePicUrl, cellSize = 0}}
        };

        var opponentCellViewEventTypes = new Dictionary<string, EventData>
        {
            {GFConstants.eventTypeQuestion, new EventData.OppQuestionCellData {@event = @event}},
            {GFConstants.eventTypeGuess, new EventData.OppEventCellData {@event = @event, _imageUrl = opponentProfilePicUrl, cellSize = 0}},
            {GFConstants.eventTypeChat,  new EventData.OppEventCellData {@event = @event, _imageUrl = opponentProfilePicUrl, cellSize = 0}}
        };

        // An unknown type is logged and cell stays null, so nothing is added and the view is not
        // reloaded.
        if (userCellViewEventTypes.ContainsKey(@event.type) || opponentCellViewEventTypes.ContainsKey(@event.type))
        {
            cell = isUserSender ? userCellViewEventTypes[@event.type] : opponentCellViewEventTypes[@event.type];
        }
        else
        {
            MonoSingleton<Logger>.Instance.LogError(_logClass,"EventViewController.BuildEventCells# unknown event type= "+ @event.type);
        }
        
        if(cell != null){
            LoadSingleCell(cell);
        }
    }
    
    /// <summary>
    /// List.Reverse reverses the caller's list in place before the rows are built. An empty list
    /// skips the id lookups and still calls LoadData with no rows, which clears the view.
    /// </summary>
    public void BuildEventCells(List<GFNode.EventNode> events)
    {
        var cells = new List<EventData>();
        
        if (events.Count > 0)
        {
            events.Reverse();
            
            long userFbId = long.Parse(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
            long opponentFbId = long.Parse(MatchStateMachine.GetOpponentFBId(MonoSingleton<MatchStateMachine>.Instance.Match));

            var userProfilePicUrl = GraphAPI.GetSimpleFacebookPictureUrl(userFbId.ToString());
            var opponentProfilePicUrl = GraphAPI.GetSimpleFacebookPictureUrl(opponentFbId.ToString());
            
            long userGFId = long.Parse(PlayerPrefs.GetString(GFConstants.Session.gf_id_key));
            
            foreach (GFNode.EventNode @event in events)
            {
                bool isUserSender = @event.sender.Equals(userGFId);
                EventData cell = null;
                if (@event.type.Equals(GFConstants.eventTypeQuestion))
                {
                    EventData sampleCell = isUserSender ? new EventData.UserQuestionCellData { @event = @event , cellSize = 0 } : new EventData.OppQuestionCellData { @event = @event , cellSize = 0};
                    cell = sampleCell;
                }
                else if(@event.type.Equals(GFConstants.eventTypeGuess) || @event.type.Equals(GFConstants.eventTypeChat))
                {
                    EventData sampleCell = isUserSender ? new EventData.UserEventCellData { @event = @event , imageUrl = userProfilePicUrl, cellSize = 0} : new EventData.OppEventCellData { @event = @event, _imageUrl = opponentProfilePicUrl, cellSize = 0} ;
                    cell = sampleCell;

                }
                else
                {
                    MonoSingleton<Logger>.Instance.LogError(_logClass,"EventViewController.BuildEventCells# unknown event type. Cannot build cell model");
                }
                
                if(cell != null){
                    cells.Add(cell);
                }
            }
            
            MonoSingleton<Logger>.Instance.Log(_logClass, "EventViewController.BuildEventCells#  _data.Count= "+_data.Count);
        }
        LoadData(cells);
    }

    IEnumerator DelayBeforeCalculatingHeight()
    {
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// In a ScrollRect, a normalized vertical position of 0 is the bottom of the content, where the
    /// newest event is shown.
    /// </summary>
    public void ForceScrollToBottom()
    {
        myScroller.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
    }
}
