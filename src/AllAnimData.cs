using UnityEngine;

/// <summary>
/// Settings for playing a lesson animation as a whole: clip, text, audio id, camera id and speed.
/// </summary>
public class AllAnimData
{
    /// <summary>
    /// 整体动画
    /// </summary>
    public string allAnim;
    /// <summary>
    /// 整体文本
    /// </summary>
    public string allTextStr;
    /// <summary>
    /// 整体动画音频Id
    /// </summary>
    public int allAudioId;
  /// <summary>
    /// 整体动画的相机机位Id
    /// </summary>
    public int allCameraId;
    /// <summary>
    /// 动画播放速度 0.6f
    /// </summary>
    public float allAnimSpeed;
}
