/// <summary>
/// Keeps one field per game view, each set by Scene.Build, and in Start pushes ViewLoading onto the
/// frame.
/// </summary>
public class ctrlFreamGame : ctrlFrame
{
    public ctrlViewLoading ViewLoading;
    public ctrlViewConnectError ViewConnectError;
    public ctrlViewCheckNewVersion ViewCheckNewVersion;
    public ctrlViewGameStart ViewGameStart;
    public ctrlViewGameMain ViewGameMain;
    public ctrlViewGallary ViewGallary;
    public ctrlViewGallaryDetail ViewGallaryDetail;
    public ctrlViewAR ViewAR;
    public ctrlViewWeb ViewWeb;
    public ctrlViewLeaveGame ViewLeaveGame;

    void Start ()
    {
        PushView (ViewLoading);
    }
}
