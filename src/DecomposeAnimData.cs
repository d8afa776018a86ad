using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a split animation. isFade is an int flag and defaults to 1, on. loopNum defaults to
/// 1, a single play.
/// </summary>
public class DecomposeAnimData
{
    /// <summary>
    /// 动画名称,必要
    /// </summary>
    public string animName;
    /// <summary>
    /// 动画播放时屏幕-黑板文本，非必须
    /// </summary>
    public string textStr;
    /// <summary>
    /// 播放的音频ID，非必须
    /// </summary>
    public int audioId;
    /// <summary>
    /// 播放动画的速度（动画滅智取0.6f），非必要
    /// </summary>
    public float animSpeed;
    /// <summary>
    /// 是否开启过渡(0代表否，1代表是)
    /// </summary>
    public int isFade = 1;
    /// <summary>
    /// 循环次数
    /// </summary>
    public int loopNum = 1;
    /// <summary>
    /// 对应显示与隐藏的归纳点，对应的以堆格子为单位，传入数据类型为List<int,如{3，5},会显示当前步骤的第3,4,5,三个格子内的锚，与其他锚恢复半透明
    /// </summary>
    public List<int> cameraIdList = new List<int>();
    /// <summary>
    /// 关联显示的文本标签，如右边黑板说明等
    /// </summary>
    public List<int> labelList = new List<int>();
}
