/*
 * Scales UI lengths so that a layout designed for 1080x1920 still fits when the screen's aspect
 * ratio is narrower (LengthFromHeight) or shorter (LengthFromWidth) than the design, and leaves
 * them unchanged otherwise. Each int overload casts to float, calls the float version and rounds
 * the result. Screen size is read on every call.
 */
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// 屏幕适配工具类，用于处理UI适配
    /// </summary>
    public static class ScreenAdaptUtil
    {
        /// <summary>
        /// 设计分辨率
        /// </summary>
        public static int width_designed = 1080;
        /// <summary>
        /// These are public and mutable, so changing them alters the ratio used by every later
        /// call.
        /// </summary>
        public static int height_designed = 1920;
        
        /// <summary>
        /// 从高度适配长度
        /// </summary>
        /// <param name="length">原始长度</param>
        /// <returns>适配后的长度</returns>
        public static int LengthFromHeight(int length)
        {
            return Mathf.RoundToInt(LengthFromHeight((float)length));
        }
        
        /// <summary>
        /// 从高度适配长度（浮点数版本）
        /// </summary>
        /// <param name="length">原始长度</param>
        /// <returns>适配后的长度</returns>
        public static float LengthFromHeight(float length)
        {
            float widthAndHeightRatio = (float)Screen.width / Screen.height;
            float ratioDesigned = (float)width_designed / height_designed;
            
            // Example: a 720x1600 screen gives 0.45, below 0.5625, so the factor is 1.25 and 100
            // becomes 125.
            if (widthAndHeightRatio < ratioDesigned)
            {
                return length * (ratioDesigned / widthAndHeightRatio);
            }
            else
            {
                return length;
            }
        }
        
        /// <summary>
        /// 从宽度适配长度
        /// </summary>
        /// <param name="length">原始长度</param>
        /// <returns>适配后的长度</returns>
        public static int LengthFromWidth(int length)
        {
            return Mathf.RoundToInt(LengthFromWidth((float)length));
        }
        
        /// <summary>
        /// 从宽度适配长度（浮点数版本）
        /// </summary>
        /// <param name="length">原始长度</param>
        /// <returns>适配后的长度</returns>
        public static float LengthFromWidth(float length)
        {
            float heightAndWidthRatio = (float)Screen.height / Screen.width;
            float ratioDesigned = (float)height_designed / width_designed;
            
            // Example: a 1080x1620 screen gives 1.5, below about 1.778, so the factor is about
            // 1.185 and 100 becomes about 118.5, which the int overload rounds to 119.
            if (heightAndWidthRatio < ratioDesigned)
            {
                return length * (ratioDesigned / heightAndWidthRatio);
            }
            else
            {
                return length;
            }
        }
    }
}
