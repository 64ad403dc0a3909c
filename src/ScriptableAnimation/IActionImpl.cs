/*
 * Declares the OnApplied callback delegate and an interface exposing an IAction implementation.
 */
using UnityEngine;


namespace ScriptableAnimation
{
    /// <summary>
    /// 已经开始播放动画
    /// </summary>
    public delegate void OnApplied();

    public interface IActionImpl
    {
        IAction implement { get; }
    }

}
