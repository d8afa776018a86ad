/// <summary>
/// A part of the lesson camera's control that CameraControl runs each frame, in ascending
/// UpdataOrder: DoUpdata first for all, then DoFinish.
/// </summary>
public interface ICcModel
{
    int UpdataOrder();
    void DoUpdata();
    void DoFinish();
    void DoReset();
}
