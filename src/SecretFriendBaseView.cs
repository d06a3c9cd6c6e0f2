/*
 * Base cell that keeps the SecretFriendData last passed to SetData.
 */
using EnhancedUI.EnhancedScroller;
public class SecretFriendBaseView : EnhancedScrollerCellView
{
    protected SecretFriendData _data;

    public virtual void SetData(SecretFriendData data)
    {
        _data = data;
    }
}
