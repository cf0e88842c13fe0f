/*
 * Computes, for the corners of a widget, lines from the widget out to the screen border.
 * CalculateTweenLines projects the world corners to screen space and extends lines through pairs
 * of projected corners. Each line is intersected with two screen border lines via UIMath, the hit
 * nearest a reference point is kept, and that hit is converted back to world space. Each result is
 * stored as a LineInfo, whose CalculateBetterEdgePoint_world pushes the border point outward by an
 * amount based on the line width.
 */
using UnityEngine;

namespace Game.UI.Core
{
    public static class UIAnimationHelper
    {
        /// <summary>
        /// One widget-to-border line. isValid is false when neither border line was hit;
        /// point2_edge_world then comes from screen point (0,0).
        /// </summary>
        public struct LineInfo
        {
            public bool isValid;
            public Vector3 point1_widget_world;
            public Vector3 point2_edge_world;
            public float width;
            public int edgeType;// 1 top, 2 bottom, 3 left, 4 right

            //计算一个校正后的边缘点world坐标
            public Vector3 CalculateBetterEdgePoint_world()
            {
                // 先计算两点的斜率，得到一个方向向量
                Vector3 offset = point2_edge_world - point1_widget_world;
                // The border point moves further along the line by half the width times the ratio
                // of the line's run along the border to its run across it. Example: width 4,
                // offset (3,4), edgeType 1 gives k = 0.75 and a shift of 1.5 along (0.6,0.8),
                // adding (0.9,1.2). A zero divisor or edgeType 0 leaves the point unchanged.
                float widthOffset = 0;
                // 计算点在X或者Y方向的偏移量
                if (edgeType == 1 || edgeType == 2)
                {
                    float k = offset.y != 0 ? Mathf.Abs(offset.x / offset.y) : 0;
                    widthOffset = (width / 2f) * k;
                }
                else if (edgeType == 3 || edgeType == 4)
                {
                    float k = offset.x != 0 ? Mathf.Abs(offset.y / offset.x) : 0;
                    widthOffset = (width / 2f) * k;
                }
                Vector3 normalized = offset.normalized;
                Vector3 offset1 = normalized * widthOffset;
                return point2_edge_world + offset1;
            }
        }

        /// <summary>
        /// Returns null without a camera; otherwise it returns four entries, one per intersection
        /// call below, in the same order. W and H below are Screen.width and Screen.height, and the
        /// four border points are the pixel corners (0,0), (0,H), (W,H) and (W,0).
        /// </summary>
        public static LineInfo[] CalculateTweenLines(Camera uiCurrentCamera, Vector3 bottom_left_world, Vector3 top_left_world, Vector3 top_right_world, Vector3 bottom_right_world, float lineWidth)
        {
            if (uiCurrentCamera == null)
            {
                return null;
            }

            // bottom_left, top_left, top_right, bottom_right
            Vector2 pt_bottom_left = uiCurrentCamera.WorldToScreenPoint(top_left_world);
            Vector2 pt_left_bottom = uiCurrentCamera.WorldToScreenPoint(bottom_left_world);
            Vector2 pt_right_top = uiCurrentCamera.WorldToScreenPoint(top_right_world);
            Vector2 pt_top_left = uiCurrentCamera.WorldToScreenPoint(top_left_world);
            Vector2 pt_right_bottom = uiCurrentCamera.WorldToScreenPoint(bottom_right_world);
            Vector2 pt_top_right = uiCurrentCamera.WorldToScreenPoint(top_right_world);
            Vector2 pt_left_top = uiCurrentCamera.WorldToScreenPoint(bottom_left_world);
            Vector2 pt_bottom_right = uiCurrentCamera.WorldToScreenPoint(bottom_right_world);

            // 定义screen的四个边缘
            Vector2 screenLeft_top = new Vector2(0, 0);
            Vector2 screenLeft_bottom = new Vector2(0, Screen.height);
            Vector2 screenRight_bottom = new Vector2(Screen.width, Screen.height);
            Vector2 screenRight_top = new Vector2(Screen.width, 0);

            Vector2 out_left_bottom;
            Vector2 out_right_top;
            Vector2 out_right_bottom;
            Vector2 out_left_top;

            // Each call extends the line through its first two points and tests it against two
            // border lines, keeping the hit nearest its first point. l1 tests y = H and x = 0, l2
            // tests y = H and x = W, l3 tests x = W and y = 0, and l4 tests y = 0 and x = 0.
            bool l1 = CalculateNearestIntersection(pt_bottom_left, pt_left_bottom, screenLeft_bottom, screenRight_bottom, screenLeft_bottom, screenLeft_top, out out_left_bottom, pt_bottom_left);
            bool l2 = CalculateNearestIntersection(pt_right_top, pt_top_left, screenLeft_bottom, screenRight_bottom, screenRight_bottom, screenRight_top, out out_right_top, pt_right_top);
            bool l3 = CalculateNearestIntersection(pt_right_bottom, pt_top_right, screenRight_bottom, screenRight_top, screenLeft_top, screenRight_top, out out_right_bottom, pt_right_bottom);
            bool l4 = CalculateNearestIntersection(pt_left_top, pt_bottom_right, screenLeft_top, screenRight_top, screenLeft_top, screenLeft_bottom, out out_left_top, pt_left_top);

            LineInfo[] edges = new LineInfo[4];
            edges[0].isValid = l1;
            edges[0].point1_widget_world = bottom_left_world;
            // The screen point is widened to a Vector3 with z 0, and ScreenToWorldPoint reads z as
            // the distance from the camera.
            edges[0].point2_edge_world = uiCurrentCamera.ScreenToWorldPoint(out_left_bottom);
            edges[0].width = lineWidth;
            edges[0].edgeType = GetEdgePointType(out_left_bottom);

            edges[1].isValid = l2;
            edges[1].point1_widget_world = top_left_world;
            edges[1].point2_edge_world = uiCurrentCamera.ScreenToWorldPoint(out_right_top);
            edges[1].width = lineWidth;
            edges[1].edgeType = GetEdgePointType(out_right_top);

            edges[2].isValid = l3;
            edges[2].point1_widget_world = top_right_world;
            edges[2].point2_edge_world = uiCurrentCamera.ScreenToWorldPoint(out_right_bottom);
            edges[2].width = lineWidth;
            edges[2].edgeType = GetEdgePointType(out_right_bottom);

            edges[3].isValid = l4;
            edges[3].point1_widget_world = bottom_right_world;
            edges[3].point2_edge_world = uiCurrentCamera.ScreenToWorldPoint(out_left_top);
            edges[3].width = lineWidth;
            edges[3].edgeType = GetEdgePointType(out_left_top);

            return edges;
        }

        // screen point
        private static bool CalculateNearestIntersection(Vector2 src_point1, Vector2 src_point2,
            Vector2 check_line1_point1, Vector2 check_line1_point2,
            Vector2 check_line2_point1, Vector2 check_line2_point2,
            out Vector2 intersectResult, Vector2 check_dist_point)
        {
            // Tests against infinite lines, not segments, so a hit may lie past the screen
            // corners. When both lines are hit, the squared distance to check_dist_point decides,
            // and a tie goes to the second. With no hit, the result stays (0,0) and false is
            // returned.
            intersectResult = new Vector2(0, 0);

            Vector2 inter1;
            Vector2 inter2;

            bool l1 = UIMath.CalculateIntersection(src_point1, src_point2, check_line1_point1, check_line1_point2, out inter1);
            bool l2 = UIMath.CalculateIntersection(src_point1, src_point2, check_line2_point1, check_line2_point2, out inter2);

            if (l1 || l2)
            {
                float d1 = l1 ? (check_dist_point - inter1).sqrMagnitude : float.PositiveInfinity;
                float d2 = l2 ? (check_dist_point - inter2).sqrMagnitude : float.PositiveInfinity;
                intersectResult = d1 < d2 ? inter1 : inter2;
                return true;
            }
            else
            {
                return false;
            }
        }

        private static int GetEdgePointType(Vector2 screenEdgePoint)
        {
            // The point is rounded to whole pixels and the x tests come first, so a corner such as
            // (0,0) maps to 3 and (W,0) maps to 4. Example on a 1920x1080 screen: (960.2, 1079.8)
            // rounds to (960, 1080) and gives 1; a point on no border gives 0.
            int x = Mathf.RoundToInt(screenEdgePoint.x);
            int y = Mathf.RoundToInt(screenEdgePoint.y);

            int result = 0;
            if (x == 0) // left
            {
                result = 3;
            }
            else if (x == Screen.width) // right
            {
                result = 4;
            }
            else if (y == 0) // bottom
            {
                result = 2;
            }
            else if (y == Screen.height) // top
            {
                result = 1;
            }
            return result;
        }
    }
}
