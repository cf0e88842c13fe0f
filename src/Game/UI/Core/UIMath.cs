/*
 * Finds where two lines, each given by two points, cross, treating both as infinite lines;
 * UIAnimationHelper calls it with screen points.
 */
using UnityEngine;

namespace Game.UI.Core
{
    public static class UIMath
    {
        public static bool CalculateIntersection(
            Vector2 lineFirstStart,
            Vector2 lineFirstEnd,
            Vector2 lineSecondStart,
            Vector2 lineSecondEnd,
            out Vector2 intersectPoint)
        {
            // intersectPoint stays (0,0) whenever false is returned.
            intersectPoint = new Vector2(0, 0);

            // ax + c = by + d，[a = slope1] [b = slope2] [c = -slope1 * start1.x + start1.y] [d = -slope2 * start2.x + start2.y]
            float slope1 = 0;
            float slope2 = 0;
            // Bit 1 is set when the first line is not vertical and bit 2 when the second is not;
            // only a non-vertical line gets a slope, so case 0 means both lines are vertical.
            int nonParallel = 0;

            if (lineFirstStart.x != lineFirstEnd.x)
            {
                slope1 = (lineFirstEnd.y - lineFirstStart.y) / (lineFirstEnd.x - lineFirstStart.x);
                nonParallel |= 1;
            }
            if (lineSecondStart.x != lineSecondEnd.x)
            {
                slope2 = (lineSecondEnd.y - lineSecondStart.y) / (lineSecondEnd.x - lineSecondStart.x);
                nonParallel |= 2;
            }

            switch (nonParallel)
            {
                case 0: //这两条线互相平行
                    return false;
                // The first line is sloped and the second vertical, so the answer lies at the
                // vertical line's x, with y read off the first line. Example: first (0,0)-(2,4)
                // has slope 2; with the second at x = 1 this gives (1,2).
                case 1:
                    {
                        // first not parallel，计算出二个方程之间的交叉点
                        float x1 = lineSecondStart.x;
                        float y1 = (lineFirstStart.x - x1) * -slope1 + lineFirstStart.y;
                        intersectPoint = new Vector2(x1, y1);
                        return true;
                    }
                // The mirror case: the first line is vertical, so x is taken from it and y comes
                // from the second line's slope.
                case 2:
                    {
                        // second not parallel，计算出二个方程之间的交叉点
                        float x1 = lineFirstStart.x;
                        float y1 = (lineSecondStart.x - x1) * -slope2 + lineSecondStart.y;
                        intersectPoint = new Vector2(x1, y1);
                        return true;
                    }
                // Both lines are sloped; equal slopes mean parallel or identical lines, which are
                // reported as no hit. Example: (0,0)-(2,2) and (0,2)-(2,0) have slopes 1 and -1,
                // giving x = 2 / 2 = 1 and y = 1.
                case 3:
                    {
                        //不平行
                        if (slope1 == slope2)
                        {
                            return false;
                        }
                        float x1 = (slope1 * lineFirstStart.x - slope2 * lineSecondStart.x + -lineFirstStart.y + lineSecondStart.y) / (slope1 - slope2); //计算出二个方程之间的交叉点
                        float y1 = slope1 * x1 + -slope1 * lineFirstStart.x + lineFirstStart.y;
                        intersectPoint = new Vector2(x1, y1);
                        return true;
                    }
                default:
                    return false;
            }
        }
    }
}
