/// <summary>
/// Receives the rewarded video's outcome from ADManager.showVideo(ADCallback, int), with the index
/// that was passed in.
/// </summary>
public interface ADCallback
{
    void onVideoComplete(int index);
    void onVideoFailed(int index);
    void onVideoClose(int index);
    void onVideoShow(int index);
}
