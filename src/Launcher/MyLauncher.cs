/*
 * Pairs a running animation with its target element and property, and names login result codes
 * with explicit numeric values.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Mutable struct with public fields, so each assignment copies it and later edits to one copy
    /// don't reach the others.
    /// </summary>
    public struct ActiveAnimationInfo
    {
        public UIElement element;
        public DependencyProperty dp;
        public DoubleAnimation animation;
    }

    internal enum ResultCodeLogin
    {
        /// <summary>
        /// 帐号或者密码不正确
        /// </summary>
        Error_User_NotFindUser = 1000,

        #region 有新的版本可以更新

        /// <summary>
        /// 有新的版本可以更新
        /// </summary>
        Error_Common_HasNewVersion = -1

        #endregion
    }
}
