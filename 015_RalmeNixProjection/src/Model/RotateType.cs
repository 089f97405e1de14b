/*
 * Maps rotation codes 0 to 3 to clockwise quarter turns of a channel.
 */
namespace RalmeNix.Projection.Model
{
    public class RotateType
    {
        public const int RotateAngle0 = 0;//通道的顺时针旋转的角度为0度
        public const int RotateAngle90 = 1;//通道的顺时针旋转的角度为90度
        public const int RotateAngle180 = 2;//通道的顺时针旋转的角度为180度
        public const int RotateAngle270 = 3;//通道的顺时针旋转的角度为270度

        /// <summary>
        /// True for codes 0 and 2; for example code 1, a 90-degree turn, gives false.
        /// </summary>
        public static bool IsHorizontal(int rotateAngle)
        {
            return rotateAngle == RotateAngle0 || rotateAngle == RotateAngle180 ? true : false;
        }
    }
}
