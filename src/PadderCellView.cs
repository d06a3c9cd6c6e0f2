/// <summary>
/// Filler cell whose SetData ignores its data and shows nothing.
/// </summary>
public class PadderCellView : SecretFriendBaseView
{

    public override void SetData(SecretFriendData data)
    {
        
    }
}
