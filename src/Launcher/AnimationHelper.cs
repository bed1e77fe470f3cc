/*
 * Runs 0.4-second double animations on dependency properties of UI elements, and when each one
 * ends or is cancelled, leaves the property at its last animated value instead of reverting.
 * BeginAnimation applies a clock and records it in _activeAnimations. AnimationCompleted and
 * RemoveAll later read the current value, detach the animation, write that value back and drop the
 * entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace MarketingPlatform.Client
{
    public class AnimationHelper
    {
        /// <summary>
        /// Keyed by the clock that each BeginAnimation call creates, so the Completed handler,
        /// which receives that clock as sender, can find the element and property it drove.
        /// </summary>
        private Dictionary<AnimationClock, ActiveAnimationInfo> _activeAnimations = new Dictionary<AnimationClock, ActiveAnimationInfo>();

        private void AnimationCompleted(object sender, System.EventArgs e)
        {
            AnimationClock clock = (AnimationClock)sender;
            ActiveAnimationInfo activeAnimationInfo = _activeAnimations[clock];

            // Read before the animation is detached, so this is the value the animation reached;
            // once detached, the property would fall back to its base value.
            object valueTo = activeAnimationInfo.element.GetValue(activeAnimationInfo.dp);

            // 如果removeall还没执行,则执行之
            activeAnimationInfo.element.BeginAnimation(activeAnimationInfo.dp, null);

            // 保持最终目的值
            activeAnimationInfo.element.SetValue(activeAnimationInfo.dp, valueTo);
            activeAnimationInfo.element.ApplyAnimationClock(activeAnimationInfo.dp, null);

            _activeAnimations.Remove(clock);
        }

        /// <summary>
        /// 是否有动画正在进行
        /// </summary>
        public bool HasActiveClock() { return _activeAnimations.Count > 0; }

        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="element">要动画的UIElement</param>
        /// <param name="dp">依附属性</param>
        /// <param name="to">目的值</param>
        public void BeginAnimation(UIElement element, DependencyProperty dp, double to
            , double accelerationRatio, double decelerationRatio)
        {

            // 构建动画
            DoubleAnimation animation = new DoubleAnimation();

            // 设定动画属性
            animation.To = to;// 终止值
            // No From is set, so the animation starts at the property's current value. For
            // example, an acceleration ratio of 0.3 means the first 0.12 seconds speed up.
            animation.Duration = new System.Windows.Duration(System.TimeSpan.FromSeconds(0.4));

            //动画开始时加速度
            animation.AccelerationRatio = accelerationRatio;

            //动画最后减速度
            animation.DecelerationRatio = decelerationRatio;

            animation.Completed += new System.EventHandler(AnimationCompleted);

            // 构建一个动画时钟，通过ApplyAnimationClock开始动画
            AnimationClock clock = animation.CreateClock();

            // 施加动画
            element.ApplyAnimationClock(dp, clock);

            ActiveAnimationInfo activeAnimationInfo = new ActiveAnimationInfo();
            activeAnimationInfo.element = element;
            activeAnimationInfo.dp = dp;
            activeAnimationInfo.animation = animation;

            _activeAnimations.Add(clock, activeAnimationInfo);
        }

        /// <summary>
        /// 移处所有动画
        /// </summary>
        public void RemoveAll()
        {
            if (_activeAnimations.Count == 0)
                return;

            foreach (AnimationClock clock in _activeAnimations.Keys)
            {
                ActiveAnimationInfo activeAnimationInfo = _activeAnimations[clock];

                object valueTo = activeAnimationInfo.element.GetValue(activeAnimationInfo.dp);

                // onAnimationCompleted可能还没激活，自己手动移除
                activeAnimationInfo.element.BeginAnimation(activeAnimationInfo.dp, null);

                // 保持在动画终止点
                activeAnimationInfo.element.SetValue(activeAnimationInfo.dp, valueTo);

                activeAnimationInfo.element.ApplyAnimationClock(activeAnimationInfo.dp, null);

                // The loop only stops each clock, and the dictionary is cleared in one step
                // afterwards, because removing keys while enumerating them would throw.
                clock.Controller.Stop();
            }
            _activeAnimations.Clear();
        }
    }
}
